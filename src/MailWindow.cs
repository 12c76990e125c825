/*
 * A mail window with Inbox and Send menu entries that switch between MailBoxView and MailSendForm.
 * The entries and their handlers are added in OnEnable and removed in OnDisable. Refresh shows the
 * inbox unless the compose view is current. ShowSendToUser opens the compose view with the
 * recipient and subject filled in.
 */
using UnityEngine;

public class MailWindow : BaseWindow 
{
	public const string MenuInbox = "Inbox";
	public const string MenuSend = "Send";

	public MailSendForm composeView;
	public MailBoxView mailboxView;

	protected override void OnEnable()
	{
		base.OnEnable();
		// initial menu
		menu.Add(MenuInbox, PanelMenu.Position.TopLeft).inputAction += HandleMailboxButtonAction;
		menu.Add(MenuSend, PanelMenu.Position.TopLeft).inputAction += HandleComposeButtonAction;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// Remove hands back the entry, so its handler can be detached in the same step.
		menu.Remove(MenuInbox).inputAction -= HandleMailboxButtonAction;
		menu.Remove(MenuSend).inputAction -= HandleComposeButtonAction;
	}

	void Awake()
	{

	}

	public override void Refresh()
	{
		base.Refresh();

		// first refresh
		if (views.currentView == mailboxView || views.currentView == null)
		{
			// Both the menu highlight and the view are set, so they agree.
			menu.Select(MenuInbox);
			views.View(mailboxView);
		}
	}

	void HandleComposeButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.Up)
		{
			views.View(composeView);
		}
	}

	void HandleMailboxButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.Up)
		{
			views.View(mailboxView);
		}
	}

	public void ShowSendToUser(StringID _id)
	{
		// Opens compose with an empty subject.
		ShowSendToUser(_id, string.Empty);
	}

	public void ShowSendToUser(StringID _id, string subject)
	{
		menu.Select(MenuSend);
		views.View(composeView);

		composeView.to.SetText(_id.ToString());
		composeView.subject.SetText(subject);
	}
}
