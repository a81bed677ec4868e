/*
 * Carries one link attachment as raw bytes plus file name, returned by GetAttachmentInfo.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class AttachmentInfo
    {
        public byte[] AttachmentContent { get; set; }
        public string AttachmentName { get; set; }
    }
}
