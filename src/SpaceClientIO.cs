using UnityEngine;
using System;

/// @ingroup Client
public class SpaceClientIO : StaticScript
{
	/// Event called on game active state change, callback is bool and indicates active state.
	public static event Action<bool> OnGameActiveStateChanged;

	
	/// @ingroup UnityCallsMethod
	void Start()
	{
		name = "SpaceClientIO";

		// The session handler is set up in OnEnable, which Unity runs before Start.
		HandleNewSession();
	}	
	/// @ingroup UnityCallsMethod
	void OnEnable()
	{
		SessionHandler.Init();
		SessionHandler.onNewSession += HandleNewSession;
	}
	/// @ingroup UnityCallsMethod
	void OnDisable()
	{
		SessionHandler.onNewSession -= HandleNewSession;
	}
	
	private static void RaiseUpdateEvent(bool updating)
	{
		if (OnGameActiveStateChanged != null) {
			OnGameActiveStateChanged(updating);
		}
	}
	

	private void HandleNewSession()
	{
	}

	
	void Update()
	{
		if (Input.touchCount > 0) {
			// Only the first touch is recorded. It is sent with every request.
			SpaceClient.lastInputPos = Input.touches[0].position;
		}
	}

		
	/// @ingroup UnusedMethod
	void OnGUI() 
	{
	}

}
