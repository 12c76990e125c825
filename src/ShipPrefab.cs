/*
 * Spawns the ship model for type from the Ships resource folder under this object, by default on
 * Start. Load replaces any earlier model and puts it at the local origin with unit scale and no
 * rotation. The static helpers create free-standing instances; LoadBattleModel also prepares one
 * for battle.
 */
using UnityEngine;

public class ShipPrefab : MonoBehaviour {

    public Ship.Type type;
	
    public bool autoLoad = true;
    private GameObject go;

	// Use this for initialization
	void Start () {
        if (autoLoad) {
            Load();
        }
	}

    public void Unload()
    {
        if (go != null)
        {
            GameObject.Destroy(go);
            go = null;
        }
    }

    public void Load () {
        // Destroys the previous model so repeated calls never stack models.
        Unload();

        go = ShipPrefab.LoadModel(type);
        
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;


        // GetComponentsInChildren includes the model's root, so every part of the model takes this
        // object's layer.
        Transform[] transforms = go.GetComponentsInChildren<Transform>();
        foreach (var t in transforms) {
            t.gameObject.layer = gameObject.layer;
        }
    }

    public static GameObject LoadModel(Ship.Type type)
    {
        var prefab = ResourceCache.Load<GameObject>("Ships/" + type.ToString());
        return GameObject.Instantiate(prefab);
    }

    public static GameObject LoadBattleModel(Ship.Type type) {
        var prefab = ResourceCache.Load<GameObject>("Ships/" + type.ToString());
        var go = GameObject.Instantiate(prefab);
        var battleModel = go.AddComponent<ShipBattleModel>();        

        // A kinematic Rigidbody is moved by its transform, not by physics forces.
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;

        // Only direct children named WeaponPosition get a WeaponPosition linked to the battle
        // model and are activated.
        for (var i = 0; i < go.transform.childCount; i++) {
            var child = go.transform.GetChild(i);
            if (child.gameObject.name != "WeaponPosition") {
                continue;
            }

            child.gameObject.AddComponent<WeaponPosition>().ship = battleModel;
            child.gameObject.SetActive(true);
        }

        return go;
    }



}
