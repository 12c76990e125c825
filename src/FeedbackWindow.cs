/*
 * A tabbed window holding a welcome view, a rookie alliance view and a feedback view, switched
 * through three top-left menu entries. The entries and their handlers are added in OnEnable and
 * removed by the same names in OnDisable. Start opens the welcome view first. Each Show method
 * selects the menu entry and shows the matching view together, so the highlighted tab and the
 * visible view stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedbackWindow : BaseWindow {
	public const string MenuWelcome = "Welcome";
	public const string MenuAlliances = "Alliances";
	public const string MenuFeedback = "Feedback";
	
	public WelcomeView welcomeView;
	public RookieAlliancesView alliancesView;
	public FeedbackView feedbackView;
	
	protected override void Start () {
		base.Start();
		
		ShowWelcomeView();
	}
	
	protected override void OnEnable () {
		base.OnEnable();

		// The result of Add carries the new entry's input event, so its handler is attached in the
		// same statement.
		menu.Add( MenuWelcome, PanelMenu.Position.TopLeft ).inputAction += HandleWelcomeInputAction;
		menu.Add( MenuAlliances, PanelMenu.Position.TopLeft ).inputAction += HandleAlliancesInputAction;
		menu.Add( MenuFeedback, PanelMenu.Position.TopLeft ).inputAction += HandleFeedbackInputAction;
	}

	protected override void OnDisable () {
		base.OnDisable();
		
		menu.Remove( MenuWelcome ).inputAction -= HandleWelcomeInputAction;
		menu.Remove( MenuAlliances ).inputAction -= HandleAlliancesInputAction;
		menu.Remove( MenuFeedback ).inputAction -= HandleFeedbackInputAction;

	}
	
	void HandleWelcomeInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		// These tabs respond to the end of any input. Unlike the button handlers in the other
		// windows, there is no click check.
		if( action != InputElement.InputAction.End )
			return;
		
		ShowWelcomeView();
	}


	void HandleAlliancesInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if( action != InputElement.InputAction.End )
			return;
		
		ShowAlliancesView();
	}
	
	void HandleFeedbackInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if( action != InputElement.InputAction.End )
			return;
		
		ShowFeedbackView(); 
	}


	void ShowWelcomeView() {
		menu.Select(MenuWelcome);
		views.View(welcomeView);
	}

	void ShowAlliancesView() {
		menu.Select(MenuAlliances);
		views.View(alliancesView);
	}

	void ShowFeedbackView() {
		menu.Select(MenuFeedback);
		views.View(feedbackView);
	}
}
