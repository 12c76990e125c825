/*
 * Tracks which sub-window is shown, hiding the old one before showing the new one.
 */
using UnityEngine;

public class ViewController {

	/// <summary>
	/// Starts with an empty handler so Show can raise it without a null check.
	/// </summary>
	public event System.Action OnViewChanged = delegate {
		
	};

	private SubWindow _currentView;
	public SubWindow currentView {
		get {
			return _currentView;
		}
	}

	public void View (SubWindow view) {
		// Selecting the view already shown does nothing and raises no event.
		if (currentView == view)
			return;
		Hide ();

		_currentView = view;

		Show ();

	}
	public void Hide () {
		if (currentView == null)
			return;
		currentView.Hide ();
	}

	public void Refresh () {
		if (currentView == null)
			return;
		currentView.Refresh ();
	}

	public void Show () {
		if (currentView == null)
			return;
		currentView.Show ();

		// Raised only after showing a non-null view; View(null) hides the current view silently.
		OnViewChanged ();
	}
	
}
