/*
 * Wraps a single XHTML string, which is null until set.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class XhtmlContent
    {
        public string Value { get; set; }
    }
}
