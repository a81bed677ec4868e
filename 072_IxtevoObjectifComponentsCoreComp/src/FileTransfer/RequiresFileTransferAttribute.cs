using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer
{
    /// <summary>
    /// Indicates that a type is not supported by a RiaPropertyBag but instances of that type are requried to be transfered
    /// for example to parameterize extension executions.
    /// </summary>
    public class RequiresFileTransferAttribute : Attribute
    {
    }
}
