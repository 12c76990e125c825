/*
 * A waypoint node in a graph of movement paths. When play starts, each node adds itself to its
 * connections' lists, making links two-way. GetNext picks a random neighbour, avoiding the one
 * just left when it can. In edit mode, nodes snap down onto World-layer ground.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MovementPath : MonoBehaviour{
	public bool lockToGround = true;
	public List<MovementPath> connections = new List<MovementPath>();

	public MovementPath GetNext(MovementPath previous){
		if(connections.Count == 0){
			return null;
		}
		// If the random pick equals the previous node, the next index is taken instead, wrapping
		// to 0; for example, with 3 connections, a pick of index 2 that is previous becomes index
		// 0.
		var index = Random.Range(0, connections.Count);
		var target = connections[index];
		if(target == null){
			return null;
		}
		if(target == previous){
			// When the only neighbour is the one just left, this is a dead end and null is
			// returned.
			if(connections.Count == 1){
				return null;
			}
			index ++;
			if(index >= connections.Count){
				index = 0;
			}
			target = connections[index];
		}
		return target;
	}

	void Awake(){
		if(Application.isPlaying){
			foreach(var item in connections){
				item.AddPath(this);
			}
		}
	}

	void AddPath(MovementPath path){
		if(path == this){
			return;
		}
		if(!connections.Contains(path)){
			connections.Add(path);
		}
	}

	void Update(){
		if(!Application.isPlaying && lockToGround){
			AlignToFloor();
		}
	}

	void AlignToFloor(){
		// Casts from 112 units above the node straight down for 1000 units, testing only the World
		// layer.
		var hits =  Physics.RaycastAll(new Ray(transform.position + new Vector3(0, 112, 0), Vector3.down), 1000, 1 << LayerMask.NameToLayer("World"));
		foreach(var hit in hits){
			if(hit.collider.isTrigger){
				continue;
			}
			// Each non-trigger hit overwrites the position, so the node ends at the last such hit
			// in the returned array.
			transform.position = hit.point;
		}
	}
}
