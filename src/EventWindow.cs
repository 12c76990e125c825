/*
 * Window with two menu tabs, Events and Leaders, each tied to one view. The tabs and their
 * handlers are added to the panel menu in OnEnable and removed in OnDisable, and every enabling
 * opens on the events detail view. Both handlers react only to a release that counts as a click.
 */
using UnityEngine;

public class EventWindow : BaseWindow
{
    public const string MenuEvents = "Events";
    public const string MenuLeaders = "Leaders";

    public EventDetailView detailView;
    public EventLeaderboardView leadersView;

    /// <summary>
    /// Selecting the menu entry and showing the view together keeps the highlighted tab in step
    /// with the visible view.
    /// </summary>
    public void ShowDetailView()
    {
        this.menu.Select(EventWindow.MenuEvents);
        this.views.View(this.detailView);
    }

    public void ShowLeadersView()
    {
        this.menu.Select(EventWindow.MenuLeaders);
        this.views.View(this.leadersView);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.menu.Add(EventWindow.MenuEvents, PanelMenu.Position.TopLeft).inputAction += this.HandleDetailButtonAction;
        this.menu.Add(EventWindow.MenuLeaders, PanelMenu.Position.TopLeft).inputAction += this.HandleLeadersButtonAction;
        this.ShowDetailView();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Remove hands back the entry it removed, so its handler is detached in the same step.
        this.menu.Remove(EventWindow.MenuEvents).inputAction -= this.HandleDetailButtonAction;
        this.menu.Remove(EventWindow.MenuLeaders).inputAction -= this.HandleLeadersButtonAction;
    }

    private void HandleLeadersButtonAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.Release || !input.IsConsideredClick()) return;
        
        this.ShowLeadersView();
    }

    private void HandleDetailButtonAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.Release || !input.IsConsideredClick()) return;
        
        this.ShowDetailView();
    }
}
