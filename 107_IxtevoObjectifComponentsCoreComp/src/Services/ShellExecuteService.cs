/*
 * Starts the `code` executable through the application's shell-execute service, either opening one
 * path or comparing two. Any launch failure is reported as a localized error in the output
 * provider instead of letting the exception escape.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class ShellExecuteService
    {
	    public static string CreatePathWithDoubleQuotes(string path)
	    {
		    // Callers quote paths here because the argument string is passed as one command line,
		    // where an unquoted space would split a path in two.
		    return $"\"{path}\"";
	    }
	    
        public static void ShellExecuteOpenWithVSCode(string argument)
        {
            try
            {
                WpfViewService.ApplicationService.ShellExecute("code", $"-r {argument}", false);
            }
            catch (System.Exception)
            {
                OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error,
                    LocalizationService.BuildMessage("ShellExecute_VisualStudioCode_NotFound_Exception"));
            }
        }

        public static void ShellExecuteCompareWithVSCode(string filePath1, string filePath2)
        {
            try
            {
                WpfViewService.ApplicationService.ShellExecute("code", $"-d {filePath1} {filePath2}", false);
            }
            catch (System.Exception)
            {
                OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error,
                    LocalizationService.BuildMessage("ShellExecute_VisualStudioCode_NotFound_Exception"));
            }
        }
    }
}
