/*
 * Builds the subject and HTML body of one notification for one receiver from configured templates
 * that contain <MAIL_PLACEHOLDER_...> tokens. The constructor fills the placeholder map, then
 * builds the subject, then the body, and stores both for GetSubject and GetBody. The order
 * matters: the reply link is made from the finished subject, and the default body reads
 * _generatedSubject, so the subject must exist first. An empty template falls back to the default
 * token, which expands to generated German or English text; any language other than DE gets
 * English. The static helpers build the sentences, greetings and links used by that default text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
	internal class NotificationTemplateFormatter
	{
		private NotificationKind _notificationKind;
		private KeyValuePair<string, string> _defaultPlaceholderForSubject;
		private string _generatedSubject;

		private static KeyValuePair<string, string> _defaultPlaceholderForBody;
		private string _generatedBody;

		/// <summary>
		/// Maps each token to its replacement text. It is filled in the constructor, but the reply
		/// link entry is added only after the subject is built, so a reply link token in a subject
		/// template stays unreplaced.
		/// </summary>
		private readonly Dictionary<string, string> _placeholderContentMapping;
		private readonly RiaSession _session;
		private readonly NotificationContextElement _contextElement;
		private readonly ITransitionType _transition;
		private readonly string _subjectConfiguration;
		private readonly string _bodyConfiguration;
		private readonly MailNotificationContentCreator.Language _desiredLanguage;
		private readonly MailAddress _sender;
		private readonly MailAddress _receiverAdress;
		private readonly string _currentUserDisplayName;
		private readonly string _currentUserEmail;
		private readonly ReasonForSendingNotification _reasonForSendingNotification;

		/// <summary>
		/// When true, the web link token becomes the plain element name, the reply link token
		/// becomes empty, the default body gets no links, and no placeholder is treated as markup.
		/// </summary>
		private bool _createWithoutLinks;
		

		private string _webServiceUrl;

		/// <summary>
		/// Only session and contextElement are checked for null; receiver and its MailAddress are
		/// read directly, so they must be non-null. Subject and body are both produced here, so the
		/// getters do no work.
		/// </summary>
		internal NotificationTemplateFormatter(RiaSession session,
			NotificationContextElement contextElement,
			NotificationKind notificationKind,
			ReasonForSendingNotification reasonForSendingNotification,
			ITransitionType transition,
			string subjectConfiguration,
			string bodyConfiguration,
			Receiver receiver,
			MailAddress sender,
			string currentUserDisplayName,
			string currentUserEmail,
			bool createWithoutLinks)
		{
			if(session == null)
				throw new ArgumentNullException("session");
			if(contextElement == null)
				throw new ArgumentNullException("contextElement");

			_session = session;
			_contextElement = contextElement;
			_notificationKind = notificationKind;
			_reasonForSendingNotification = reasonForSendingNotification;
			_transition = transition;
			// A null or empty template becomes just the default token, so the result is the whole
			// default text.
			_subjectConfiguration = String.IsNullOrEmpty(subjectConfiguration) ? "<MAIL_PLACEHOLDER_DEFAULT>" : subjectConfiguration;
			_bodyConfiguration = String.IsNullOrEmpty(bodyConfiguration) ? "<MAIL_PLACEHOLDER_DEFAULT>" : bodyConfiguration;
			_desiredLanguage = receiver.Language;
			
			// With no sender, _sender stays null; later reads of _sender.Address check for null,
			// and GenerateDefaultBody then skips the reply link because there is no address.
			_sender = sender;
			_receiverAdress = receiver.MailAddress;
			_webServiceUrl = receiver.WebServiceUrl;
			_currentUserDisplayName = currentUserDisplayName;
			_currentUserEmail = currentUserEmail;

			_placeholderContentMapping = new Dictionary<string, string>();
			_createWithoutLinks = createWithoutLinks;
			GeneratePlaceholders();

			GenerateSubject();
			GenerateBody();
		}

		internal string GetSubject()
		{
			return _generatedSubject;
		}

		internal string GetBody()
		{
			return _generatedBody;
		}

		private void GeneratePlaceholders()
		{
			_placeholderContentMapping["<MAIL_PLACEHOLDER_RECEIVER>"] = _receiverAdress.DisplayName;
			// The begin state is empty without a transition. If the transition starts in a
			// PseudoState, it is the element's current state name; otherwise it is the source
			// state's name. For example, a transition out of a PseudoState while the element is in
			// 'Open' gives 'Open'.
			_placeholderContentMapping["<MAIL_PLACEHOLDER_BEGINSTATE>"] = _transition != null ? (_transition.SourceState is PseudoState ? _contextElement.CurrentStateName : _transition.SourceState.Name) : String.Empty;
			// The end state is the target state's name, unless there is no transition or the
			// target is a PseudoState; in those cases the element's current state name is used.
			_placeholderContentMapping["<MAIL_PLACEHOLDER_ENDSTATE>"] = _transition != null && !(_transition.TargetState is PseudoState) ? _transition.TargetState.Name : _contextElement.CurrentStateName;

			_placeholderContentMapping["<MAIL_PLACEHOLDER_CURRENTUSER>"] = _currentUserDisplayName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_PROJECTNAME>"] = _contextElement.ContextProjectName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_ORGANIZATIONNAME>"] = _contextElement.ContextOrgName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_NAME>"] = _contextElement.ElementName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_STEREOTYPE>"] = _contextElement.StereoTypeName;

		    if (_createWithoutLinks)
		    {
		        _placeholderContentMapping["<MAIL_PLACEHOLDER_WEBLINK>"] = _contextElement.ElementName;
		    }
		    else
		    {
		        // Both the address and the name are HTML-encoded here, and IsMarkupPlaceholder
		        // keeps this value from being encoded a second time in the body.
		        _placeholderContentMapping["<MAIL_PLACEHOLDER_WEBLINK>"] =
		            string.Format("<a href=\"{0}\">{1}</a>",
		                WebUtility.HtmlEncode(_contextElement.WebLinkToContextElement),
		                WebUtility.HtmlEncode(_contextElement.ElementName));
		    }
			_placeholderContentMapping["<MAIL_PLACEHOLDER_CREATINGUSER>"] = _contextElement.CreatingUserName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_IDENTIFIER>"] = _contextElement.Identifier;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_REVIEWER>"] = _contextElement.ReviewerNames;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_ELEMENTTOREVIEW>"] = _contextElement.ParentElementToReviewName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_IDENTIFIEROFELEMENTTOREVIEW>"] = _contextElement.ElementToReviewIdentifier;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_STEREOTYPEOFELEMENTTOREVIEW>"] = _contextElement.ElementToReviewStereotypeName;
			_placeholderContentMapping["<MAIL_PLACEHOLDER_WEBLINKTOELEMENTTOREVIEW>"] = _contextElement.WebLinkToElementToReview;
		}

		private void GenerateSubject()
		{
			// The default token is expanded first and each named token after it, so tokens are
			// replaced wherever they occur in the result; subject values are not HTML-encoded.
			_defaultPlaceholderForSubject = new KeyValuePair<string, string>("<MAIL_PLACEHOLDER_DEFAULT>", GenerateDefaultSubject());

			_generatedSubject = _subjectConfiguration;
			_generatedSubject = _generatedSubject.Replace(_defaultPlaceholderForSubject.Key, _defaultPlaceholderForSubject.Value);
			foreach(KeyValuePair<string, string> placeholder in _placeholderContentMapping)
				_generatedSubject = _generatedSubject.Replace(placeholder.Key, placeholder.Value);
			ReplaceReturnCharacter(ref _generatedSubject);

            if (_createWithoutLinks)
            {
                _placeholderContentMapping["<MAIL_PLACEHOLDER_REPLYLINK>"] = "";
            }
            else
            {
                // Built from the finished subject, so the reply mail's subject repeats it with a
                // RE: or AW: prefix.
                _placeholderContentMapping["<MAIL_PLACEHOLDER_REPLYLINK>"] =
                    GenerateReplyLink(_desiredLanguage, _sender != null ? _sender.Address : String.Empty, _currentUserEmail, _generatedSubject);
            }
		}

		private void GenerateBody()
		{
			// Mail notifications use the full default body, with greeting and links; other kinds
			// use the state-changed text from SystemNotificationService.
			if(_notificationKind == NotificationKind.Mail)
				_defaultPlaceholderForBody =
					new KeyValuePair<string, string>("<MAIL_PLACEHOLDER_DEFAULT>",
						GenerateDefaultBody(_reasonForSendingNotification));
			else
				_defaultPlaceholderForBody = 
					new KeyValuePair<string, string>("<MAIL_PLACEHOLDER_DEFAULT>",
						SystemNotificationService.GenerateDefaultStateChangedText(_currentUserDisplayName, _contextElement,
							_reasonForSendingNotification, _desiredLanguage));


			_generatedBody = _bodyConfiguration;
			_generatedBody = _generatedBody.Replace(_defaultPlaceholderForBody.Key, _defaultPlaceholderForBody.Value);
			// Each value is HTML-encoded before insertion, except the two link tokens when links
			// are enabled, because those already hold encoded anchor markup. The default text is
			// not encoded again, because GenerateDefaultBody encodes its own parts.
			foreach(KeyValuePair<string, string> placeholder in _placeholderContentMapping)
				_generatedBody = _generatedBody.Replace(placeholder.Key,
					IsMarkupPlaceholder(placeholder.Key) ? placeholder.Value : WebUtility.HtmlEncode(placeholder.Value));
			ReplaceReturnCharacter(ref _generatedBody);
		}

		/// <summary>
		/// True only for the web link and reply link tokens, and only when links are enabled; with
		/// links disabled, those values are plain text and are encoded like the rest.
		/// </summary>
		private bool IsMarkupPlaceholder(string placeholderKey)
		{
			return !_createWithoutLinks &&
				(placeholderKey == "<MAIL_PLACEHOLDER_WEBLINK>" || placeholderKey == "<MAIL_PLACEHOLDER_REPLYLINK>");
		}

		/// <summary>
		/// Keeps each line break and puts an HTML break before it, so "a\nb" becomes
		/// "a&lt;br&gt;\nb". A null text is left unchanged.
		/// </summary>
		private static void ReplaceReturnCharacter(ref string text)
		{
			if(text == null) return;
			text = text.Replace("\n", "<br>" + "\n");
		}

		/// <summary>
		/// A review comment relationship takes the review's name. Any other element keeps its own
		/// name, unless that name is empty and the element is a depends relationship, in which case
		/// the server element's name is used.
		/// </summary>
		private static string GetElementName(IElement contextElement)
		{
			string name = contextElement.Name;
			var reviewCommentRship = contextElement as ReviewCommentRship;
			if(reviewCommentRship != null)
			{
				name = reviewCommentRship.Review.Name;
			}
			else if(String.IsNullOrEmpty(name))
			{
				var dependsRelationship = contextElement as IDependsRelationship;
				if(dependsRelationship != null)
				{
					name = dependsRelationship.ServerElement.Name;
				}
			}
			return name;
		}

		/// <summary>
		/// Prefixes the session context as a project or organizational unit, then names the reason.
		/// AssignedToProject drops the prefix and picks program, portfolio or project from the
		/// stereotype name. For example, English with project context 'Alpha' and changed element
		/// 'Spec' gives "Project 'Alpha' - Element 'Spec' was changed". A reason without its own
		/// case gets only the prefix and the element name.
		/// </summary>
		private string GenerateDefaultSubject()
		{
			string organizationOrProject = string.Empty;
			if (_desiredLanguage == MailNotificationContentCreator.Language.DE)
			{
				if (_contextElement.IsSessionContextProject)
				{
					organizationOrProject = string.Format("Projekt '{0}' - ", _contextElement.SessionContextName);
				}
				else
				{
					organizationOrProject = string.Format("Organisationseinheit '{0}' - ", _contextElement.SessionContextName);
				}

				switch (_reasonForSendingNotification)
				{
					case ReasonForSendingNotification.ElementChanged:
						return string.Format("{0}Element '{1}' wurde geändert", organizationOrProject, _contextElement.ElementName);
	                
					case ReasonForSendingNotification.ElementDeleted:
						return string.Format("{0}Element '{1}' wurde gelöscht", organizationOrProject, _contextElement.ElementName);

					case ReasonForSendingNotification.ElementAdded:
						return string.Format("{0}Element '{1}' wurde angelegt", organizationOrProject, _contextElement.ElementName);

					case ReasonForSendingNotification.ElementMoved:
						return string.Format("{0}Element '{1}' wurde verschoben", organizationOrProject, _contextElement.ElementName);

			        case ReasonForSendingNotification.AssignedToProject:
			            switch (_contextElement.StereoTypeName)
			            {
			                case "Program": return string.Format("Sie wurden dem Programm {0} zugeordnet", _contextElement.ElementName);
                            case "Portfolio": return string.Format("Sie wurden dem Portfolio {0} zugeordnet", _contextElement.ElementName);
                            default: return string.Format("Sie wurden dem Projekt {0} zugeordnet", _contextElement.ElementName);
			            }

					default:
						return string.Format("{0}Element '{1}'", organizationOrProject, _contextElement.ElementName);
				}
			}

			// Every language other than DE reaches this English branch.
			if(_contextElement.IsSessionContextProject)
			{
				organizationOrProject = string.Format("Project '{0}' - ", _contextElement.SessionContextName);
			}
			else
			{
				organizationOrProject = string.Format("Organizational Unit '{0}' - ", _contextElement.SessionContextName);
			}

			switch(_reasonForSendingNotification)
			{
				case ReasonForSendingNotification.ElementChanged:
					return string.Format("{0}Element '{1}' was changed", organizationOrProject, _contextElement.ElementName);
	            
				case ReasonForSendingNotification.ElementDeleted:
					return string.Format("{0}Element '{1}' was deleted", organizationOrProject, _contextElement.ElementName);

				case ReasonForSendingNotification.ElementAdded:
					return string.Format("{0}Element '{1}' was added", organizationOrProject, _contextElement.ElementName);

				case ReasonForSendingNotification.ElementMoved:
					return string.Format("{0}Element '{1}' was moved", organizationOrProject, _contextElement.ElementName);

			    case ReasonForSendingNotification.AssignedToProject:
			        switch (_contextElement.StereoTypeName)
			        {
			            case "Program": return string.Format("You have been assigned to the program {0}", _contextElement.ElementName);
			            case "Portfolio": return string.Format("You have been assigned to the portfolio {0}", _contextElement.ElementName);
			            default: return string.Format("You have been assigned to the project {0}", _contextElement.ElementName);
			        }

				default:
					return string.Format("{0}Element '{1}'", organizationOrProject, _contextElement.ElementName);
			}
		}

		/// <summary>
		/// Lines are joined with &lt;br&gt; in this order: a greeting (mail only), what happened,
		/// and who did it. For mail with links enabled, it then adds a reply link when the sender
		/// has an address, and, unless the element was deleted, links to the element and to the
		/// element under review when those links exist. Text parts are HTML-encoded here, while the
		/// link helpers encode their own parts. GenerateBody passes the same reason that is stored
		/// in the field.
		/// </summary>
		public string GenerateDefaultBody(ReasonForSendingNotification reasonForSendingNotification)
		{
			string body = String.Empty;

			if(_notificationKind == NotificationKind.Mail)
			{
				body = body + WebUtility.HtmlEncode(GenerateGreeting(_receiverAdress.DisplayName, _desiredLanguage)) + "<br>" + "<br>";
			}

			body = body + WebUtility.HtmlEncode(GenerateWhatWasPerformed(_contextElement, _transition, _desiredLanguage, _reasonForSendingNotification)) + "<br>" + "<br>";
			body = body + WebUtility.HtmlEncode(GenerateWhoPerformedIt(_currentUserDisplayName, _desiredLanguage)) + "<br>";

		    if (_notificationKind == NotificationKind.Mail && !_createWithoutLinks)
		    {
		        if (_sender != null && !String.IsNullOrEmpty(_sender.Address))
		        {
		            // Reads _generatedSubject, which is already set because the constructor runs
		            // GenerateSubject before GenerateBody.
		            body = body + GenerateReplyLink(_desiredLanguage, _sender.Address, _currentUserEmail, _generatedSubject) + "<br>";
		        }

		        // Deleted elements get no element links, even when a web link is set.
		        if (reasonForSendingNotification != ReasonForSendingNotification.ElementDeleted)
		        {
		            if (!String.IsNullOrEmpty(_contextElement.WebLinkToContextElement))
		            {
		                body = body + "<br>" + GenerateHyperlink(_contextElement.WebLinkToContextElement, _contextElement.ElementName, _desiredLanguage) + "<br>";
		            }
                    
		            if (!String.IsNullOrEmpty(_contextElement.WebLinkToElementToReview))
		            {
		                body = body + "<br>" + GenerateHyperlink(_contextElement.WebLinkToElementToReview, _contextElement.ParentElementToReviewName, _desiredLanguage) + "<br>";
		            }
		        }
		    }

		    return body;
		}
		
		public static string GenerateGreeting(string receiverName, MailNotificationContentCreator.Language desiredLanguage)
		{
			if(desiredLanguage == MailNotificationContentCreator.Language.DE)
				return string.Format("Sehr geehrte(r) {0},", receiverName);
			return string.Format("Dear {0},", receiverName);
		}

		/// <summary>
		/// Returns an empty string for a null element. Several format strings number their slots
		/// out of reading order; in the state sentences, {1} is the state and {2} the stereotype.
		/// Reasons without a case of their own describe the end state: a transition supplies it, or
		/// the current state name is used when the target is a PseudoState. Without a transition,
		/// the current state is used, and an empty current state gives an empty string.
		/// </summary>
		public static string GenerateWhatWasPerformed(NotificationContextElement contextElement, ITransitionType transition, MailNotificationContentCreator.Language desiredLanguage, ReasonForSendingNotification reasonForSendingNotification)
		{
			if(contextElement == null)
				return String.Empty;
			string contextNameString = GetContextNameString(contextElement, desiredLanguage);

			switch(reasonForSendingNotification)
			{
				// Example: element 'Spec', stereotype 'Requirement', project 'Alpha' and state
				// 'Open' in English give "The element 'Spec' (Requirement) in project 'Alpha' was
				// changed. It is currently in state 'Open'."
				case ReasonForSendingNotification.ElementChanged:
					if(desiredLanguage == MailNotificationContentCreator.Language.DE)
					{
						if(String.IsNullOrEmpty(contextElement.CurrentStateName))
							return string.Format("Das Element '{0}' ({1}) {2} wurde geändert.",
								contextElement.ElementName, contextElement.StereoTypeName, contextNameString);
						return
							string.Format(
								"Das Element '{0}' ({2}) {3} wurde geändert. Es befindet sich aktuell im Zustand '{1}'.",
								contextElement.ElementName, contextElement.CurrentStateName, contextElement.StereoTypeName, contextNameString);
					}
					if(String.IsNullOrEmpty(contextElement.CurrentStateName))
						return string.Format("The element '{0}' ({1}) {2} was changed.",
							contextElement.ElementName, contextElement.StereoTypeName, contextNameString);

					return
						string.Format(
							"The element '{0}' ({2}) {3} was changed. It is currently in state '{1}'.", contextElement.ElementName,
							contextElement.CurrentStateName, contextElement.StereoTypeName, contextNameString);

				case ReasonForSendingNotification.ElementDeleted:
					if (desiredLanguage == MailNotificationContentCreator.Language.DE)
			        {
				        return string.Format("Das Element '{0}' {1} wurde gelöscht.", contextElement.ElementName, contextNameString);
			        }
					return string.Format("The element '{0}' {1} was deleted.", contextElement.ElementName, contextNameString);

				case ReasonForSendingNotification.ElementAdded:
					if (desiredLanguage == MailNotificationContentCreator.Language.DE)
					{
						// The owner's name is added as the place of creation only when it is
						// non-empty; the same rule applies to moves below.
						return !String.IsNullOrEmpty(contextElement.OwnerElementName)
							? string.Format("Ein neues Element '{0}' ({1}) {3} wurde unter '{2}' angelegt.",
								contextElement.ElementName, contextElement.StereoTypeName, contextElement.OwnerElementName, contextNameString)
							: string.Format("Ein neues Element '{0}' ({1}) {2} wurde angelegt.", contextElement.ElementName,
								contextElement.StereoTypeName, contextNameString);
					}
					return !String.IsNullOrEmpty(contextElement.OwnerElementName)
						? string.Format("A new element '{0}' ({1}) {3} was created under '{2}'.",
							contextElement.ElementName, contextElement.StereoTypeName, contextElement.OwnerElementName, contextNameString)
						: string.Format("A new element '{0}' ({1}) {2} was created.", contextElement.ElementName, contextElement.StereoTypeName, contextNameString);

				case ReasonForSendingNotification.ElementMoved:
					if (desiredLanguage == MailNotificationContentCreator.Language.DE)
					{
						return !String.IsNullOrEmpty(contextElement.OwnerElementName)
							? string.Format("Das Element '{0}' ({1}) {3} wurde verschoben nach '{2}'.",
								contextElement.ElementName, contextElement.StereoTypeName, contextElement.OwnerElementName, contextNameString)
							: string.Format("Das Element '{0}' ({1}) {2} wurde verschoben.", contextElement.ElementName,
								contextElement.StereoTypeName, contextNameString);
					}
					return !String.IsNullOrEmpty(contextElement.OwnerElementName)
						? string.Format("The element '{0}' ({1}) {3} was moved to '{2}'.",
							contextElement.ElementName, contextElement.StereoTypeName, contextElement.OwnerElementName, contextNameString)
						: string.Format("The element '{0}' ({1}) {2} was moved.", contextElement.ElementName, contextElement.StereoTypeName, contextNameString);

			    case ReasonForSendingNotification.AssignedToProject:
			        if (desiredLanguage == MailNotificationContentCreator.Language.DE)
			        {
			            switch (contextElement.StereoTypeName)
			            {
                            case "Program": return string.Format("Sie wurden dem Programm '{0}' zugeordnet.", contextElement.ElementName);
                            case "Portfolio": return string.Format("Sie wurden dem Portfolio '{0}' zugeordnet.", contextElement.ElementName);
                            default: return string.Format("Sie wurden dem Projekt '{0}' zugeordnet.", contextElement.ElementName);
                        }
			        }

			        switch (contextElement.StereoTypeName)
			        {
			            case "Program": return string.Format("You have been assigned to the program '{0}'.", contextElement.ElementName);
			            case "Portfolio": return string.Format("You have been assigned to the portfolio '{0}'.", contextElement.ElementName);
			            default: return string.Format("You have been assigned to the project '{0}'.", contextElement.ElementName);
			        }

			    default:
					if(transition != null)
					{
						var endState = transition.TargetState is PseudoState ? contextElement.CurrentStateName : transition.TargetState.Name;
						if(desiredLanguage == MailNotificationContentCreator.Language.DE)
							return string.Format("Das Element '{0}' ({2}) {3} befindet sich jetzt im Zustand '{1}'.",
								contextElement.ElementName, endState, contextElement.StereoTypeName, contextNameString);

						return string.Format("The element '{0}' ({2}) {3} is now in state '{1}'.",
							contextElement.ElementName, endState, contextElement.StereoTypeName, contextNameString);
					}
					if(desiredLanguage == MailNotificationContentCreator.Language.DE)
					{
						if(String.IsNullOrEmpty(contextElement.CurrentStateName))
							return String.Empty;

						return string.Format("Das Element '{0}' ({2}) {3} befindet sich jetzt im Zustand '{1}'.",
							contextElement.ElementName, contextElement.CurrentStateName, contextElement.StereoTypeName, contextNameString);
					}

					if(String.IsNullOrEmpty(contextElement.CurrentStateName))
						return String.Empty;

					return string.Format("The element '{0}' ({2}) {3} is now in state '{1}'.",
						contextElement.ElementName, contextElement.CurrentStateName, contextElement.StereoTypeName, contextNameString);
			}
		}

		public static string GenerateWhoPerformedIt(string senderName, MailNotificationContentCreator.Language desiredLanguage)
		{
			if(desiredLanguage == MailNotificationContentCreator.Language.DE)
				return string.Format("Bearbeiter: {0}", senderName);

			return string.Format("Editor: {0}", senderName);
		}

		/// <summary>
		/// With no user address, returns a plain sentence, with no markup, saying that no reply
		/// address is set. Otherwise returns a mailto anchor that targets userAddress and carries
		/// the given subject prefixed RE: or AW:, with both values HTML-encoded.
		/// </summary>
		public static string GenerateReplyLink(MailNotificationContentCreator.Language desiredLanguage, string senderAddress, string userAddress, string subject)
		{
			if(String.IsNullOrEmpty(userAddress))				
			{
				if(desiredLanguage == MailNotificationContentCreator.Language.DE)
					return "Es wurde keine E-Mail Adresse zum Antworten festgelegt.";
				return "No e-mail address has been set for reply.";
			}

			if(desiredLanguage == MailNotificationContentCreator.Language.DE)
				return string.Format("<a href=\"mailto:{0}?subject=AW: {1}\">Dem Bearbeiter antworten</a>", WebUtility.HtmlEncode(userAddress), WebUtility.HtmlEncode(subject));

			return string.Format("<a href=\"mailto:{0}?subject=RE: {1}\">Reply to the Editor</a>", WebUtility.HtmlEncode(userAddress), WebUtility.HtmlEncode(subject));
		}

		/// <summary>
		/// Takes the link text from GetElementName, so review comments show the review's name and
		/// unnamed depends relationships show the server element's name; the string overload below
		/// uses the name exactly as given.
		/// </summary>
		public static string GenerateHyperlink(IElement contextElement, string hyperLinkToContextElement, MailNotificationContentCreator.Language desiredLanguage)
		{
			if(desiredLanguage == MailNotificationContentCreator.Language.DE)
				return string.Format("Link zu <a href=\"{0}\">{1}</a>", WebUtility.HtmlEncode(hyperLinkToContextElement), WebUtility.HtmlEncode(GetElementName(contextElement)));

			return string.Format("Link to <a href=\"{0}\">{1}</a>", WebUtility.HtmlEncode(hyperLinkToContextElement), WebUtility.HtmlEncode(GetElementName(contextElement)));
		}

		public static string GenerateHyperlink(string hyperLinkToContextElement, string contextElementElementName, MailNotificationContentCreator.Language desiredLanguage)
		{
			if(desiredLanguage == MailNotificationContentCreator.Language.DE)
				return string.Format("Link zu <a href=\"{0}\">{1}</a>", WebUtility.HtmlEncode(hyperLinkToContextElement), WebUtility.HtmlEncode(contextElementElementName));

			return string.Format("Link to <a href=\"{0}\">{1}</a>", WebUtility.HtmlEncode(hyperLinkToContextElement), WebUtility.HtmlEncode(contextElementElementName));
		}

		/// <summary>
		/// The project name takes precedence, the organization name is used only when there is no
		/// project name, and with neither the result is empty. Example: project 'Alpha' in English
		/// gives "in project 'Alpha'".
		/// </summary>
		public static string GetContextNameString(NotificationContextElement contextElement, MailNotificationContentCreator.Language desiredLanguage)
		{
			if (!String.IsNullOrEmpty(contextElement.ContextProjectName))
			{
				if (desiredLanguage == MailNotificationContentCreator.Language.DE)
				{
					return "im Projekt '" + contextElement.ContextProjectName + "'";
				}
				return "in project '" + contextElement.ContextProjectName + "'";
			}
			if (!String.IsNullOrEmpty(contextElement.ContextOrgName))
			{
				if (desiredLanguage == MailNotificationContentCreator.Language.DE)
				{
					return "in Organisation '" + contextElement.ContextOrgName + "'";
				}
				return "in organization '" + contextElement.ContextOrgName + "'";
			}
	        return String.Empty;
		}
	}
}
