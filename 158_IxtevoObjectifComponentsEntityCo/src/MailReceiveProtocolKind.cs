/*
 * Protocols for receiving mail; Unknown is 0 and so the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum MailReceiveProtocolKind
    {
        Unknown,
		Exchange,
		Imap,
		Pop3
    }
}
