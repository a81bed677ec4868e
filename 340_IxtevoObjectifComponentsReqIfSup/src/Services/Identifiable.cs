/*
 * Holds an identifier, a description and a long name, each a settable string with no checks on its
 * value.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services
{
    internal class Identifiable
    {
        public string Identifier
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string LongName
        {
            get;
            set;
        }
    }
}
