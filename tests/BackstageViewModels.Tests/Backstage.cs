using System;
using System.Collections.Generic;
using ComponentViewModels.Tests;
using RiaFramework.Client.Tests;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace BackstageViewModels.Tests
{
    /// <summary>
    /// The client's backstage as its application view assembles it: the application view model
    /// with this part's backstage and menu, the application and backstage services over them, on
    /// the component fakes' server; its view records the message boxes shown.
    /// </summary>
    public static class Backstage
    {
        public static ApplicationViewModel Application;
        public static MessageView View;

        public static void Start(BackstageContentKind contentKind = BackstageContentKind.ShowUserBoard)
        {
            Component.Start();
            View = new MessageView();
            ViewModelService.SetViewService(View);
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
            Application = new ApplicationViewModel
            {
                Backstage = new BackstageViewModel(),
                BackstageMenu = new BackstageMenuViewModel(),
                ApplicationSettings = new ApplicationSettingsViewModel
                {
                    BackstageContentSettings = new BackstageContentSettingsViewModel { BackstageContentKind = contentKind },
                },
            };
            Application.InitNew(null);
            ApplicationService.SetApplicationServiceInstance(new ApplicationServiceImpl(Application));
            BackstageService.SetBackstageServiceInstance(new BackstageServiceImpl());
            // The server answers every query with an empty view data of the asked type and entity.
            Component.Server.QueryAnswer = request =>
            {
                var viewData = (ViewData)Activator.CreateInstance(typeof(BackstageMenuViewData).Assembly.GetType(request.ViewDataId.ViewDataTypeId));
                viewData.EntityId = request.ViewDataId.EntityId;
                return viewData;
            };
        }
    }

    /// <summary>Also records the message boxes shown.</summary>
    public class MessageView : View, IViewService
    {
        public List<string> Messages = new List<string>();

        void IViewService.ShowMessageBox(string text, string caption, object contextView) => Messages.Add(text);
    }
}
