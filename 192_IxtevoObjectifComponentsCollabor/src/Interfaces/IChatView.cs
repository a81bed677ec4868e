/*
 * Contract for a chat view. It exposes read-only project groups and users, identifiers, editable
 * message text and shared element name and id, and a flag for system chats.
 */
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Interfaces
{
	public interface IChatView
	{
        ReadOnlyObservableCollection<ChatProjectGroupViewModel> ChatProjectGroups { get; }
        ReadOnlyObservableCollection<ChatUserViewModel> ChatUsers { get; }
        EntityId EntityId { get; }
        string Id { get; }
        string MessageText { get; set; }
        string SharedElementName { get; set; }
        EntityId SharedElementId { get; set; }
        bool IsSystemChat { get; }
	}
}
