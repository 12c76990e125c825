/*
 * Keeps the 3D model of one building slot on the player's planet in step with that building's
 * state, and reports clicks on it. At start, and on planet updates or updates to this building
 * type, HandleUpdate decides which of three slots to fill: finished building, construction site or
 * upgrade animation. SwapModel and TryLoadIn load prefabs with level suffixes, sink outgoing
 * models, raise incoming ones into place, and tint them with the planet colour.
 */
using UnityEngine;

public class PlanetBuildingModel : MonoBehaviour {
	public Building.Type type;
	public InputElement input;
	public GameObject model;
	public GameObject labelContainer;
	public SpaceProgressBar progress;
	public GameObject currentModel;
	public GameObject currentConstructionModel;
	public GameObject currentAnimationModel;
	public event System.Action<Building.Type> onSelected;

	/// <summary>
	/// Read from the current planet on every access; null when the planet has no building of this
	/// type.
	/// </summary>
	public Building building{
		get{
			return SpaceClient.planet.GetBuilding(type);
		}
	}

	int currentLevel = -1;

	void Awake(){
		// Added in Awake so that the element exists before OnEnable subscribes to it.
		input = gameObject.AddComponent<InputElement>();
	}

	void Start(){
		HandleUpdate();
	}
	
	void OnEnable(){
		input.inputAction += HandleInputAction;
		GameWindow.OnBuildingUpdated += HandleBuildingUpdated;
		GameWindow.OnPlanetUpdated += HandleUpdate;
	}

	void HandleBuildingUpdated (Building.Type type)
	{
		if(type == this.type){
			HandleUpdate();
		}
	}

	void SwapModel(ref GameObject model){
		SwapModel(ref model, null, 0);
	}
	
	void SwapModel(ref GameObject model, string newModel, int level){
		// A null newModel means the slot should be emptied: the current model is tweened out and
		// the field cleared.
		if(model != null && newModel == null){
			MoveModelOut(model);
			model = null;
		}
		if(newModel != null){
			// Returns the existing instance when it already shows this prefab, a new instance, or
			// null when no prefab exists at any level.
			model = TryLoadIn(newModel, level, model);
		}
		if(model != null){
			// The tint goes to the first MeshRenderer in children through the _Tint shader
			// property.
			model.GetComponentInChildren<MeshRenderer>().material.SetColor("_Tint", SpaceClient.planet.colour);
		}
	}
	
	GameObject TryLoadIn(string newModel, int level, GameObject currentModel){
		var path = string.Empty;
		GameObject loaded = null;
		// Tries the given level, then each lower level down to -2, and stops at the first prefab
		// that loads; for example, level 3 tries newModel_03, then newModel_02, and so on.
		while(level >= -2  && loaded == null){
			path = newModel + "_" + level.ToString().ZeroPadLeft(2);
			loaded = ResourceCache.Load<GameObject>(path);
			level --;
		}
		if(loaded == null){
			return null;
		}
		if(currentModel != null){
			// Instances are named after their load path, so a matching name means the same prefab
			// is already shown, and it is kept without a new tween.
			if(currentModel.name == path){
				return currentModel;
			}
			else{
				MoveModelOut(currentModel);
			}
		}
		var instance = Instantiate(loaded);
		instance.name = path;
		// The instance is given this object's layer, so the cameras that render this object also
		// render it.
		instance.layer = gameObject.layer;
		instance.transform.parent = transform;
		MoveModelIn(instance);
		return instance;
	}

	void HandleUpdate(){
		// No building yet: only the construction site prefab is shown.
		if(building == null){
			SwapModel(ref currentModel);
			SwapModel(ref currentConstructionModel, "ConstructionSites/" + type.ToString(), -2);
			SwapModel(ref currentAnimationModel);
		}
		else if(building.level == -1){
			SwapModel(ref currentModel);
			SwapModel(ref currentConstructionModel, "ConstructionSites/" + type.ToString(), -2);
			SwapModel(ref currentAnimationModel, "BuildingAnimations/" + type.ToString(), building.level + 1);
		}
		else{
			// A built building loads the prefab for level + 1; for example, level 0 tries suffix
			// 01. The animation slot is filled only while status type is "u".
			SwapModel(ref currentModel, "Buildings/" + type.ToString(), building.level + 1);
			SwapModel(ref currentConstructionModel);
			if(building.status != null && building.status.type == "u"){
				SwapModel(ref currentAnimationModel, "BuildingAnimations/" + type.ToString(), building.level + 1);
			}
			else{
				SwapModel(ref currentAnimationModel);
			}
		}
	}

	void MoveModelOut(GameObject go){
		Vector3 min;
		Vector3 max;
		QuadData.Bounds(go.transform, out min, out max);
		var tween = go.AddComponent<DMoveTween>();
		tween.easing = DTween.Easing.LINEAR;
		tween.duration = 2f;
		// The model moves on the y axis by half of -min.y from the bounds over two seconds and is
		// destroyed when the move completes.
		tween.moveToRelative(new Vector3(0, -min.y * 0.5f, 0));
		tween.onComplete += tween.completeDestroy;
	}

	void MoveModelIn(GameObject go){
		Vector3 min;
		Vector3 max;
		QuadData.Bounds(go.transform, out min, out max);
		var tween = go.AddComponent<DMoveTween>();
		tween.easing = DTween.Easing.LINEAR;
		tween.duration = 2f;
		// Starts at the same offset MoveModelOut moves to and ends at the placed position, without
		// being destroyed.
		tween.moveFromRelative(new Vector3(0, -min.y * 0.5f, 0));
	}

	void Update(){
		var worldCamera = GlobalCameraInputHandler.Find(obj => obj.HasTag("World"));
		var overlayCamera = GlobalCameraInputHandler.Find(obj => obj.layerMask == "GUI" && obj.enabled);
		if(worldCamera == null || overlayCamera == null){
			return;
		}
		var worldScreenPosition = worldCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
		var overlayScreenPosition = overlayCamera.GetComponent<Camera>().ViewportToWorldPoint(worldScreenPosition);
	}

	void OnDisable(){
		input.inputAction -= HandleInputAction;
		GameWindow.OnBuildingUpdated -= HandleBuildingUpdated;
		GameWindow.OnPlanetUpdated -= HandleUpdate;
	}

	void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input){
		// Uses the same rule as the building selector: only a release that counts as a click fires
		// onSelected.
		if(action != InputElement.InputAction.Up || !input.IsConsideredClick()){
			return;
		}
		if(onSelected != null){
			onSelected(type);
		}
	}
}
