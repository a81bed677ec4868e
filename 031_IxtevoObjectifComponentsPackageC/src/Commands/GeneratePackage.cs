/*
 * Generates a package and all of its components onto the file system in two phases, each driven by
 * a server operation. The first phase sends a new PackageInfoModel carrying the requested kind to
 * the given service operation and writes the returned package with CmdUtil. The second phase then
 * fetches each listed component's content in list order and writes it. Progress lines go to the
 * shared OutputProvider, and each line gets its success note appended only after that step's work
 * returns. A null reply at either phase stops the run with an exception.
 */
using System;
using Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    public class GeneratePackage {
        /// <summary>
        /// Overload that takes the package name from the system package view model's Name and
        /// otherwise forwards every argument unchanged.
        /// </summary>
        public static void Generate(GenerateKind kind, ConversationData conversation,
            SystemPackageViewModel contextViewModel, string modelServiceId, string operationId, bool executeAsync) {
            Generate(kind, conversation, contextViewModel, contextViewModel.Name, modelServiceId, operationId,
                executeAsync);
        }

        public static void Generate(GenerateKind kind, ConversationData conversation,
            ViewModel contextViewModel, string packageName, string modelServiceId, string operationId, bool executeAsync) {
            
            // The message key and the package name are passed to BuildMessage as one
            // pipe-separated string, with packageName as its single argument.
            string messageText = LocalizationService.BuildMessage(string.Format("PackageComponent_Messages_GeneratingPackage1|{0}", packageName));
            OutputProvider.Instance.AddMessage(messageText);

            var packageInfoModel = new PackageInfoModel();
            // The enum value goes into the request model as a long; InitNew runs only after
            // GenerateKind is set.
            packageInfoModel.GenerateKind = (long) kind;
            packageInfoModel.InitNew(null);

            // The as-cast yields null both when the operation returns nothing and when it returns
            // some other type, so the check below covers both cases.
            var packageInfo =
                ViewModelService.ExecuteOperation(modelServiceId, operationId, contextViewModel, packageInfoModel, null,
                    executeAsync, conversation) as PackageInfoModel;
            if (packageInfo == null) {
                throw new Exception("no packageInfo from server.");
            }

            messageText = LocalizationService.BuildMessage("OutputProvider_Succeeded");
            OutputProvider.Instance.AddToLastMessage(messageText);
            
            messageText = LocalizationService.BuildMessage(string.Format("PackageComponent_Messages_GeneratingPackage2|{0}",packageName));
            OutputProvider.Instance.AddMessage(messageText);

            CmdUtil.FileGenerationOptions fileGenerationOptions = new CmdUtil.FileGenerationOptions();

            // The package is written before any component, and this same options instance is
            // handed to every component write in the loop.
            CmdUtil.GeneratePackageToFileSystem(packageInfo, string.Empty, false, false,
                fileGenerationOptions);

            // Components are fetched and written one at a time; with three components the progress
            // messages read 1 of 3, 2 of 3 and 3 of 3, because i+1 and Count fill the second and
            // third slots.
            for (var i = 0; i < packageInfo.ComponentInfos.Count; i++) {
                var component = packageInfo.ComponentInfos[i];
                messageText = LocalizationService.BuildMessage(string.Format("PackageComponent_Messages_GeneratingComponentXY|{0}|{1}|{2}",packageInfo.ComponentInfos[i].Name,i+1,packageInfo.ComponentInfos.Count));
                OutputProvider.Instance.AddMessage(messageText);
                // The request passes the component together with the local packageInfoModel
                // request object, not the server's packageInfo reply, in that order.
                var componentContent =
                    ViewModelService.ExecuteOperation(modelServiceId, "GetComponentContentForGenerate", contextViewModel,
                        new ViewModel[] {component, packageInfoModel}, null, executeAsync,
                        conversation) as ComponentContentModel;
                if (componentContent == null) {
                    throw new Exception("no componentContent from server.");
                }

                CmdUtil.GenerateComponentToFileSystem(component, componentContent, string.Empty, false, false,
                    fileGenerationOptions);
                // Appended to the component's own progress line, so a component that throws keeps
                // a line without a success note.
                messageText = LocalizationService.BuildMessage("OutputProvider_Succeeded");
                OutputProvider.Instance.AddToLastMessage(messageText);
            }
        }
    }
}
