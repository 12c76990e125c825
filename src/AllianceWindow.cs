/*
 * Hosts the alliance views behind a top-left menu and routes between them based on the local
 * planet's alliance. OnEnable adds five menu entries and OnDisable removes them. Each frame,
 * Update selects the entry that matches the current view and shows either the Join and Create pair
 * or the Info, Members and Options trio. The routing methods send a planet without an alliance to
 * creation and a pending membership to the pending view, and any other case goes to the detail
 * view, which loads the alliance by id.
 */
using UnityEngine;

public class AllianceWindow : BaseWindow
{
	public const string MenuJoin = "Join";

	public const string MenuCreate = "Create";

	public const string MenuInfo = "Info";

	public const string MenuMembers = "Members";

	public const string MenuOptions = "Options";

	public CreateAllianceView createView;

	public JoinAllianceView joinView;

	public AllianceDetailView detailView;

	public AllianceMembersView membersView;

	public AllianceOptionsView optionsView;

	public AlliancePendingView pendingView;

	public override void Refresh()
	{
		base.Refresh();
		// Routes only when no alliance is being viewed, so an open detail view is kept on refresh.
		if (AllianceDetailView.currentlyViewing == null)
		{
			ViewMyAlliance();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		menu.Add(MenuJoin, PanelMenu.Position.TopLeft).inputAction += HandleJoinButtonAction;
		menu.Add(MenuCreate, PanelMenu.Position.TopLeft).inputAction += HandleCreateButtonAction;
		menu.Add(MenuInfo, PanelMenu.Position.TopLeft).inputAction += HandleViewButtonAction;
		menu.Add(MenuMembers, PanelMenu.Position.TopLeft).inputAction += HandleViewMembersButton;
		menu.Add(MenuOptions, PanelMenu.Position.TopLeft).inputAction += HandleOptionsButton;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		menu.Remove(MenuJoin).inputAction -= HandleJoinButtonAction;
		menu.Remove(MenuCreate).inputAction -= HandleCreateButtonAction;
		menu.Remove(MenuInfo).inputAction -= HandleViewButtonAction;
		menu.Remove(MenuMembers).inputAction -= HandleViewMembersButton;
		menu.Remove(MenuOptions).inputAction -= HandleOptionsButton;
	}

	private void HandleOptionsButton(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.SELECT)
		{
			return;
		}
		views.View(optionsView);
	}

	private void Update()
	{
		// The detail, members and options views count as alliance views, and every other view, the
		// pending one included, shows Join and Create instead.
		bool visible = views.currentView == detailView || views.currentView == membersView || views.currentView == optionsView;
		if (views.currentView == detailView)
		{
			menu.Select(MenuInfo);
		}
		else if (views.currentView == membersView)
		{
			menu.Select(MenuMembers);
		}
		else if (views.currentView == optionsView)
		{
			menu.Select(MenuOptions);
		}
		else if (views.currentView == joinView)
		{
			menu.Select(MenuJoin);
		}
		else if (views.currentView == createView)
		{
			menu.Select(MenuCreate);
		}
		menu.SetVisible(!visible, MenuJoin, MenuCreate);
		menu.SetVisible(visible, MenuInfo, MenuMembers, MenuOptions);
	}

	private void HandleViewMembersButton(InputElement element, InputElement.InputAction action, IInput input)
	{
		views.View(membersView);
	}

	public void ViewAllianceView()
	{
		// Returns to the last viewed alliance without reloading it, whereas ViewMyAlliance always
		// goes to the planet's own alliance or to creation.
		if (AllianceDetailView.currentlyViewing != null)
		{
			views.View(detailView);
		}
		else if (SpaceClient.planet.alliance != null)
		{
			if (SpaceClient.planet.alliance.pending)
			{
				views.View(pendingView);
			}
			else
			{
				// The planet's alliance name, wrapped in a StringID, is used as the alliance id.
				ViewAlliance(new StringID(SpaceClient.planet.alliance.name));
			}
		}
		else
		{
			views.View(createView);
		}
	}

	public void ViewMyAlliance()
	{
		if (SpaceClient.planet.alliance != null)
		{
			if (SpaceClient.planet.alliance.pending)
			{
				views.View(pendingView);
			}
			else
			{
				ViewAlliance(new StringID(SpaceClient.planet.alliance.name));
			}
		}
		else
		{
			views.View(createView);
		}
	}

	public void ViewAlliance(StringID id)
	{
		// The player's own alliance opens the pending view instead of details while the membership
		// is pending.
		if (SpaceClient.planet.alliance != null && new StringID(SpaceClient.planet.alliance.name) == id && SpaceClient.planet.alliance.pending)
		{
			views.View(pendingView);
			return;
		}
		views.View(detailView);
		detailView.LoadAlliance(id);
	}

	private void HandleViewButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT)
		{
			ViewAllianceView();
		}
	}

	private void HandleCreateButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT)
		{
			// A planet already in an alliance is sent to its own alliance instead of the create
			// view.
			if (SpaceClient.planet.alliance != null)
			{
				ViewMyAlliance();
			}
			else
			{
				views.View(createView);
			}
		}
	}

	private void HandleJoinButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.SELECT)
		{
			// In the same way, a planet already in an alliance is sent to its own alliance instead
			// of the join list.
			if (SpaceClient.planet.alliance != null)
			{
				ViewMyAlliance();
			}
			else
			{
				views.View(joinView);
			}
		}
	}
}
