/*
 * Base for windows that each own cameras, input handlers and lights. Hide and Show switch these
 * off or on and move the window between a shared visible x position and its own hidden x offset.
 * While the window is enabled, planet and building updates trigger Refresh, which refreshes the
 * sub-view controller.
 */
using UnityEngine;

public class BaseWindow : Window {

	private const float VisiblePosition = 300f;
	private const float HiddenPosition = 700f;

	public Camera[] cameras;
	public CameraInputHandler[] handlers;
	public Light[] lights;

	protected ViewController views = new ViewController();
	public SubWindow CurrentView { get { return views.currentView; } }
	public PanelMenu menu { get { return GameWindow.gameWindow.menu; } }

	private float myShift;
	private static float shift = 0;

	protected virtual void OnEnable (){
		GameWindow.OnPlanetUpdated += Refresh;
		GameWindow.OnBuildingUpdated += HandleBuildingUpdated;
		views.OnViewChanged += HandleOnViewChanged;
	}

	void HandleOnViewChanged (){

	}

	void HandleBuildingUpdated (Building.Type type){
		Refresh(); 
	}
	
	void HandleHelpButtonAction (InputElement element, InputElement.InputAction action, IInput input){
		if(input.IsConsideredClick() == false || action != InputElement.InputAction.TAP){ return; }
		HelpWindow.Show(views.currentView, true);
	}

	protected virtual void OnDisable (){
		GameWindow.OnPlanetUpdated -= Refresh;
		GameWindow.OnBuildingUpdated -= HandleBuildingUpdated;
		views.OnViewChanged -= HandleOnViewChanged;
	}
	
	protected override void Start (){
		base.Start();

		// Passing true includes inactive children, so components that are disabled now are still
		// toggled later.
		cameras = GetComponentsInChildren<Camera>(true);
		handlers = GetComponentsInChildren<CameraInputHandler>(true);
		lights = GetComponentsInChildren<Light>(true);
		
		// The static counter gives each window that starts its own hidden offset: the first gets
		// 700, the second 1400, and so on.
		shift += HiddenPosition;
		
		myShift = shift;
		Refresh();
		transform.position = new Vector3(VisiblePosition, 0, 0);
	}

	public virtual void Refresh(){ 
		views.Refresh();
		HandleOnViewChanged();
	}

	public void Hide (){
		// The enabled check turns a repeated Hide into a no-op, and Show has the matching check.
		if(enabled == false){ return; }
		
		enabled = false;
		foreach(Camera camera in cameras){ camera.enabled = false; }
		foreach(CameraInputHandler handler in handlers){ 
			handler.enabled = false; 
			// Buffered inputs are cleared as each handler is disabled.
			handler.ClearInputs();
		}
		foreach(Light light in lights){ light.enabled = false; }
		
		transform.position = new Vector3(myShift, 0, 0);
		views.Hide();
	}
	
	public void Show (){
		if(enabled == true){ return; }

		enabled = true;
		foreach(Camera camera in cameras){ camera.enabled = true; }
		foreach(CameraInputHandler handler in handlers){ handler.enabled = true; }
		foreach(Light light in lights){ light.enabled = true; }
		
		transform.position = new Vector3(VisiblePosition, 0, 0);

		views.Show();
		// Refresh runs after the views are shown, and the help window is shown for this window
		// last.
		Refresh();
		HelpWindow.Show(this);
	}

	public virtual void CloseButtonPressed (){
		myManager.getWindowOfType<GameWindow>().CloseView();
	}
}
