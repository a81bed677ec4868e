/*
 * Supplies the fixed XML namespace that ExportEntityAsXmi places on its export context.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public static class XmiConstants
    {
        public static string EntitiesNamespace
        {
            get { return "http://www.ixtevo.de/ObjectiF/Entities"; }
        }
    }
}
