using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers
{
    /// <summary>
    /// Keeps one assessment output per owner entity, and hooks the shared quality assessment
    /// callback to this instance so the results reach those outputs.
    /// </summary>
    public class QualityAssessmentInfoHandler
    {
        public static QualityAssessmentInfoHandler Instance { get; set; }

        static QualityAssessmentInfoHandler()
        {
            // The static constructor fills Instance before first use, and its constructor
            // registers the callback once.
            Instance = new();
        }

        /// <summary>
        /// The id of the service providing all the quality assessment info operations
        /// </summary>
        public const string ASSESSMENT_OUTPUT_SERVICE_ID = "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.QualityAssessmentOutputService";

        /// <summary>
        /// The id of the operation which gets quality info from Ria Services
        /// </summary>
        public const string CHECK_ELEMENT_OPERATION_ID = "CheckElement";

        public virtual ReadOnlyObservableCollection<QualityAssessmentOutputViewModel> AssessmentOutputs { get; private set; }

        private readonly ObservableCollection<QualityAssessmentOutputViewModel> _assessmentOutputs = new();

        public QualityAssessmentInfoHandler()
        {
            Init();
        }

        public void Init()
        {
            // The null-coalescing assignment leaves a callback that is already set in place, so a
            // second Init or a second instance never replaces the first handler.
            ViewModelService.OnChangeQualityAssessmentOutputAction ??= ChangeQualityAssessmentOutput;
            // Callers get a read-only view over the private list, so outputs are added or removed
            // only through GetOrCreateQualityAssessmentOutput.
            AssessmentOutputs = new ReadOnlyObservableCollection<QualityAssessmentOutputViewModel>(_assessmentOutputs);
        }

        /// <summary>
        /// Runs the CheckElement operation for each info and puts the results in the output of the
        /// active context, but only when that output is visible or is opened here.
        /// </summary>
        private void ChangeQualityAssessmentOutput(IEnumerable<QualityAssessmentInfo> qualityAssessmentInfos, bool forceOpeningAssessmentOutput = false)
        {
            // Return immediately if cognitive services nuget package is missing or needs update.
            if (!ApplicationService.IsQualityAssessmentFeatureEnabled)
            {
                return;
            }

            ViewModel activateContext = WorkspaceService.GetActiveContext();

            if (activateContext is null)
            {
                return;
            }

            // Without the cache check, an output that is already in the list is reused as it
            // stands.
            QualityAssessmentOutputViewModel currentAssessmentOutput = GetOrCreateQualityAssessmentOutput(activateContext.EntityId);

            bool currentAssessmentOutputIsVisible = false;

            // On UI thread check if currently active assessment output is visible
            ViewModelService.ViewService.Dispatch(() =>
            {
                // The captured flag is read right after Dispatch, so this relies on Dispatch
                // running the lambda before it returns.
                currentAssessmentOutputIsVisible = WpfViewService.PaneService.GetPaneViewModels((view) => view is QualityAssessmentOutputViewModel && view == currentAssessmentOutput).Any();
            });

            if (!currentAssessmentOutputIsVisible)
            {
                // Handle opening quality assessment output if its enabled in the settings or if foceOpening flat is enabled.
                var openAutomatically = false;

                if (ApplicationService.ApplicationSettings is ApplicationSettingsViewModel applicationSettings && applicationSettings.CognitiveServicesSettings is not null)
                {
                    openAutomatically = applicationSettings.IsQualityAssessmentFeatureEnabled && applicationSettings.CognitiveServicesSettings.AutomaticallyOpenQualityAssessmentOutput;
                }

                if (openAutomatically || forceOpeningAssessmentOutput)
                {
                    // The pane is opened and the elements are then checked in the same call;
                    // without automatic or forced opening, nothing is checked at all.
                    ViewModelService.ViewService.Dispatch(() => WpfViewService.PaneService.OpenOutputPane(currentAssessmentOutput));
                }
                else
                {
                    // Do not open qualityAssessmentOutputView
                    return;
                }
            }

            // Handle getting quality assessment info.
            foreach (var qualityAssessmentInfo in qualityAssessmentInfos)
            {
                try
                {
                    // Create view model for checking quality assessment for
                    var assessmentTargetViewModel = new ViewModel();
                    assessmentTargetViewModel.Init(qualityAssessmentInfo.EntityId);

                    // Remove old quality assessment item view model and remove it from the cache, so it can be updated.
                    QualityAssessmentItemViewModel qualityAssessmentItemViewModelToRemove = currentAssessmentOutput.CheckedElements.FirstOrDefault(e => e.EntityId?.Id == qualityAssessmentInfo.EntityId.Id);
                    if (qualityAssessmentItemViewModelToRemove is not null)
                    {
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(qualityAssessmentItemViewModelToRemove, true);
                    }

                    // Get new quality assessment info.

                    // Invoke CheckElement on the server.
                    var stopWatch = Stopwatch.StartNew();

                    // This call runs on the calling thread and blocks it for one server round trip
                    // per info, and its time is logged just below.
                    var nextQualityAssessmentItemViewModel = ViewModelService.ExecuteOperation(ASSESSMENT_OUTPUT_SERVICE_ID, CHECK_ELEMENT_OPERATION_ID, assessmentTargetViewModel, assessmentTargetViewModel, [], false) as QualityAssessmentItemViewModel;

                    stopWatch.Stop();

                    OutputProvider.Instance.LogInfo($"ChangeQualityAssessmentOutput -> {CHECK_ELEMENT_OPERATION_ID}: {stopWatch.Elapsed.TotalMilliseconds:N2} ms");

                    if (nextQualityAssessmentItemViewModel is not null)
                    {
                        ViewModelService.ViewService.Dispatch(() =>
                        {
                            if (currentAssessmentOutput is not null)
                            {
                                // Caching and adding run on the UI thread because CheckedElements
                                // can be bound to the open pane.
                                ViewModelCache.CacheViewModel(viewModel: nextQualityAssessmentItemViewModel);
                                currentAssessmentOutput.AddCheckedElement(nextQualityAssessmentItemViewModel);
                            }
                        });
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// With checkCache, an output that has dropped out of ViewModelCache is thrown away and
        /// built again, so the pane never shows an instance the cache no longer knows about.
        /// </summary>
        public QualityAssessmentOutputViewModel GetOrCreateQualityAssessmentOutput(EntityId ownerEntityId, bool checkCache = false)
        {
            QualityAssessmentOutputViewModel qualityAssessmentOutputViewModel = _assessmentOutputs.FirstOrDefault(o => o.OwnerEntityId == ownerEntityId);

            // If check cache and viewModel is cached continue normally - if viewModel isnt cached for that entity create new(clear observable collection)
            if (qualityAssessmentOutputViewModel is not null && checkCache)
            {
                if (ViewModelCache.TryGetViewModel(qualityAssessmentOutputViewModel.InstanceId, out QualityAssessmentOutputViewModel _) is not true)
                {
                    // We have no cached version of qualityAssessmentOutputViewModel reset and create new one
                    _assessmentOutputs.Remove(qualityAssessmentOutputViewModel);

                    qualityAssessmentOutputViewModel = null;
                }
            }

            if (qualityAssessmentOutputViewModel is null)
            {
                qualityAssessmentOutputViewModel = new QualityAssessmentOutputViewModel();
                qualityAssessmentOutputViewModel.InitNew(ownerEntityId);

                // A new output is cached and listed together, so a later cache check finds it.
                ViewModelCache.CacheViewModel(qualityAssessmentOutputViewModel);
                _assessmentOutputs.Add(qualityAssessmentOutputViewModel);
            }

            return qualityAssessmentOutputViewModel;
        }
    }
}
