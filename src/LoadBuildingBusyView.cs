/*
 * Creates a BuildingBusyView prefab from the resource cache as a child, passes it this building
 * type, and forwards Show, Hide and Refresh to it.
 */
using UnityEngine;

public class LoadBuildingBusyView : SubWindow {
	public BuildingBusyView view;
	public Building.Type type;
	
	void Awake () {
		GameObject container = Instantiate(ResourceCache.Load<GameObject>("BuildingBusyView"));
		container.transform.parent = transform;
		container.transform.localPosition = Vector3.zero;
		view = container.GetComponent<BuildingBusyView>();
		view.target = type;
		view.Hide();
	}
	
	public override void Show ()
	{
		base.Show ();
		// The type is copied again on each Show, so a type changed after Awake still reaches the
		// view.
		view.target = type;
		view.Show();
	}

	public override void Hide ()
	{
		base.Hide ();
		view.Hide();
	}

	public override void Refresh ()
	{
		base.Refresh ();
		view.Refresh();
	}
}
