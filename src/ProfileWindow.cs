/*
 * Tabbed profile window: on enable it adds five menu entries, Profile, Options and Find at the top
 * left and Logout and Exit App at the top right, and on disable it removes them. Each handler
 * reacts only to UP, selects its menu entry and shows the matching sub-view, so the menu highlight
 * and the view stay in step. Start opens the Profile tab, and ShowResultsView lets other code jump
 * straight to search results.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfileWindow : BaseWindow
{
    public const string MenuProfile = "Profile";
    public const string MenuOptions = "Options";
    public const string MenuFind = "Find";
    public const string MenuLogout = "Logout";
    public const string MenuExitApp = "Exit App";

    public FindView findView;
    public FindResultsView findResultsView;

    public ProfileView profileView;
    public LogoutView logoutView;
    public SubWindow optionsView;

    protected override void OnEnable()
    {
        base.OnEnable();

        menu.Add(MenuProfile, PanelMenu.Position.TopLeft).inputAction += HandleViewProfileButtonAction;
        menu.Add(MenuOptions, PanelMenu.Position.TopLeft).inputAction += HandleOptionsButtonAction;
        menu.Add(MenuFind, PanelMenu.Position.TopLeft).inputAction += HandleFindButtonAction;
        menu.Add(MenuLogout, PanelMenu.Position.TopRight).inputAction += HandleViewLogoutButtonAction;
        menu.Add(MenuExitApp, PanelMenu.Position.TopRight).inputAction += HandleExitButtonAction;

    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Uses the same keys as OnEnable, so each entry added there is removed here and its
        // handler detached from the element Remove returns.
        menu.Remove(MenuProfile).inputAction -= HandleViewProfileButtonAction;
        menu.Remove(MenuOptions).inputAction -= HandleOptionsButtonAction;
        menu.Remove(MenuFind).inputAction -= HandleFindButtonAction;
        menu.Remove(MenuLogout).inputAction -= HandleViewLogoutButtonAction;
        menu.Remove(MenuExitApp).inputAction -= HandleExitButtonAction;
    }

    protected override void Start()
    {
        base.Start();
        ShowProfile();
    }

    public void ShowProfile()
    {
        menu.Select(MenuProfile);
        views.View(profileView);
    }

    void HandleExitButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;

        // Quits the application outright, with no confirmation step.
        Application.Quit();
    }

    void HandleOptionsButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;
        menu.Select(MenuOptions);
        views.View(optionsView);
    }

    void HandleViewProfileButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;
        ShowProfile();
    }

    void HandleViewLogoutButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;
        menu.Select(MenuLogout);
        views.View(logoutView);
    }

    public void ShowResultsView(FindResultsView.SearchType type, string search)
    {
        menu.Select(MenuFind);
        views.View(findResultsView);
        // The results view is made current before Find runs the search with the given type and
        // text.
        findResultsView.Find(type, search);
    }

    void HandleFindButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;
        menu.Select(MenuFind);
        views.View(findView);
    }

    public override void CloseButtonPressed()
    {
        // Closing from the search results steps back to the search form instead of closing the
        // window; from any other view the base close behaviour runs.
        if (views.currentView == findResultsView)
        {
            menu.Select(MenuFind);
            views.View(findView);
        }
        else
        {
            base.CloseButtonPressed();
        }
    }
}
