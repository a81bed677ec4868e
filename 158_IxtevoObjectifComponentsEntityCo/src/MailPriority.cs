/*
 * Mail priority levels, ascending from Low (0) to High (2).
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum MailPriority
    {
        Low,
        Medium,
        High
    }
}
