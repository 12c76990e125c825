/*
 * Lets the player choose how many ships of each type to send at a target, then sends a
 * DispatchRequest. Awake clones one ShipDispatchPanel per non-fighter type, and Refresh lays the
 * active panels out after the flagship panel. The select-all, deselect, 10% and saved-config
 * buttons adjust the panel counts. SetTarget must be called before dispatching, because a null
 * target makes the dispatch button do nothing. A static per-session dispatch counter triggers a
 * word-choice human check after a randomised number of sends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DispatchView : SubWindow {
	public ShipDispatchPanel[] dispatchPanels;
	public ShipDispatchPanel selectedPanel;
	public Button dispatchButton;
	public Button selectAllButton;
	public Button deselectButton;
	public List<FleetConfigButton> configButtons;

	public InputElement percentButton;

	/// <summary>
	/// Set only by SetTarget and stays null until then.
	/// </summary>
	StringID targetId;
	bool willDropShield;

	/// <summary>
	/// Rebuilt on every dispatch press and read later by DispatchNow, possibly after the shield
	/// confirmation dialog.
	/// </summary>
	List<Ship> dispatch = new List<Ship>();

	public ScrollArea scrollArea;
	public GameObject prefab;
	public float width,height;

	public CameraInputHandler scrollCamera;
	
	public GameObject flagshipBusyText;
	public TickBox sendFlagship;
	public FlagshipPanel flagshipPanel;

	/// <summary>
	/// Base of the random threshold: after each check, the next one comes after a count drawn from
	/// a range starting at this value and ten wide.
	/// </summary>
	public DefaultInt noticeAmount = new DefaultInt(){name = "humanPopupFrequency", defaultedValue = 50};
	/// <summary>
	/// Static, so it is shared by all instances and survives the view being reopened. It is reset
	/// only on a new session and when the check fires.
	/// </summary>
	static int dispatchCount;
	/// <summary>
	/// The first check needs more than 30 dispatches.
	/// </summary>
	static int dispatchCountOffset = 30;
	string trackAs;

	public void SetTarget(StringID target, bool willDropShield, string trackAs){
		targetId = target;
		this.willDropShield = willDropShield;
		this.trackAs = trackAs;
	}

	void Awake(){
		int index = 0;
		
		List<ShipInfo> ships = ShipInfo.GetList ();
		foreach (ShipInfo ship in ships) {
			if(ship.type ==  Ship.Type.Fighter){ 			// no fighter dispatch
				continue;
			}

			// Clones are not activated here; Refresh sets each panel's active state from its ship
			// type.
			GameObject obj = GameObject.Instantiate(prefab);
			obj.transform.parent = prefab.transform.parent;
			
			obj.GetComponentInChildren<ShipDispatchPanel>().type = ship.type;
			obj.GetComponentInChildren<ShipPrefab>().type = ship.type;

		}

		// Picks up every ShipDispatchPanel under this object, including the template's, which has no
		// ship type; Refresh keeps that one off.
		dispatchPanels = GetComponentsInChildren<ShipDispatchPanel> ();
	}
	
	void OnEnable(){
		// Every handler attached here is detached in OnDisable, so re-enabling the view does not
		// stack duplicate subscriptions.
		dispatchButton.input.inputAction+= HandleDispatchInputAction;
		selectAllButton.input.inputAction+= HandleSelectAllButtonAction;
		deselectButton.input.inputAction+= HandleDeselectAllButtonAction;

		SessionHandler.onNewSession+=HandleNewSession;

		foreach(var button in configButtons){
			button.Load+=LoadConf;
			button.Save+=SaveConf;
		}

		percentButton.inputAction+=HandlePercentButtonAction;
	}

	void OnDisable(){
		dispatchButton.input.inputAction-= HandleDispatchInputAction;
		selectAllButton.input.inputAction-= HandleSelectAllButtonAction;
		deselectButton.input.inputAction-= HandleDeselectAllButtonAction;

		SessionHandler.onNewSession-=HandleNewSession;

		foreach(var button in configButtons){
			button.Load-=LoadConf;
			button.Save-=SaveConf;
		}

		percentButton.inputAction-=HandlePercentButtonAction;
	}

	/// <summary>
	/// Copies each panel's selected amount into the button's config. FleetConfigButton writes the
	/// config to PlayerPrefs after this handler returns.
	/// </summary>
	void SaveConf (FleetConfigButton button)
	{
		foreach(var panel in dispatchPanels){
			button.conf.Set(panel.type, panel.selectedAmount);
		}
	
		AlertWindow.Show ("Ship config saved!");
	}

	/// <summary>
	/// Types missing from the config come back as 0 from Get, which clears those panels.
	/// </summary>
	void LoadConf (FleetConfigButton button)
	{
		foreach(var panel in dispatchPanels){
			panel.SetCount(button.conf.Get(panel.type));
		}		
	}

	void HandleSelectAllButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;		

		foreach(var panel in dispatchPanels){			
			panel.SetMax();
		}
	}
	void HandleDeselectAllButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;
		
		foreach(var panel in dispatchPanels){			
			panel.SetNone();
		}
	}

	void HandleFlagShipButtonAction(InputElement element, InputElement.InputAction action, IInput input){
		if (action != InputElement.InputAction.UP)
			return;
	}

	/// <summary>
	/// Sets each panel to 10% of the ships owned, truncated and capped at the panel's increment
	/// maximum. For example, 57 owned with a max of 100 gives 5.
	/// </summary>
	void HandlePercentButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;
		
		foreach(var panel in dispatchPanels){			
			Ship ship = SpaceClient.planet.GetShip(panel.type);

			int amount = ship==null?0:ship.amount;
			int percentAmount = Mathf.Min(panel.incrementButton.max,(int)(amount*0.1f));

			panel.SetCount(percentAmount);
		}
	}

	/// <summary>
	/// Without a flagship the tick box is forced off first; the requested state is then applied
	/// only if it differs.
	/// </summary>
	void ToggleFlagShip(bool send){
		if (!SpaceClient.planet.HasFlagShip ()) {
			sendFlagship.selected = false;
		}

		if (send == (bool)sendFlagship)
			return;

		sendFlagship.selected = send;
	}

	/// <summary>
	/// The flagship panel takes slot 0 at x=5, and each active panel takes the next slot 5 units
	/// further. With three active panels they sit at x 10, 15 and 20, index ends at 4, and the
	/// content width becomes 25.
	/// </summary>
	public override void Refresh ()
	{
		base.Refresh ();

		int index = 0;


		flagshipPanel.transform.localPosition =  new Vector3 (5*index+5, -1.25f,0);
		index++;

		for(int i=0;i<dispatchPanels.Length;i++){
			var panel = dispatchPanels[i];
			Ship ship = SpaceClient.planet.GetShip(panel.type);
			
			int amount = ship==null?0:ship.amount;
			
			// The template panel has type None, so it stays hidden and takes no slot.
			panel.gameObject.SetActive (panel.type != Ship.Type.None);
			
			if (panel.gameObject.activeSelf) {
				
				panel.transform.localPosition =  new Vector3 (5*index+5, -1.25f,0);
				index++;
			}
		}

		scrollArea.contentExtents.width = Mathf.Abs (5 * index + 5);

	}
	
	/// <summary>
	/// Runs every frame: it shows either the busy text or the tick box depending on flagship
	/// availability, then runs the human check.
	/// </summary>
	void Update(){

		flagshipBusyText.SetActive (!SpaceClient.planet.HasFlagShip ());
		sendFlagship.gameObject.SetActive (SpaceClient.planet.HasFlagShip ());
		
		if (!SpaceClient.planet.HasFlagShip ()) {
			ToggleFlagShip (false);
		}

		CheckBotAlert ();
	}

	void HandleNewSession ()
	{
		dispatchCount = 0;
	}
	
	/// <summary>
	/// Acts on release only. It collects the panels with a positive amount and warns if there are
	/// none. It asks for confirmation when the shield is active and this target will drop it.
	/// </summary>
	void HandleDispatchInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.UP)
			return;		

		if (targetId == null)
			return;

		dispatch = new List<Ship>();
		foreach (ShipDispatchPanel panel in dispatchPanels) {
			if(panel.selectedAmount > 0){
				dispatch.Add (new Ship(){type = panel.type,amount =panel.selectedAmount});
			}
		}

		if(dispatch.Count ==0){
			AlertWindow.Show("Select ships");
			return;
		}

		if (SpaceClient.planet.HasShield () == Planet.ShieldState.Active && willDropShield) {
			AlertWindow.ShowYesNo ("Attacking this target will drop your shield!\nAttack?",Cancel,()=>DispatchNow());
		} else {
			DispatchNow ();
		}
	}

	void Cancel(){

	}
	
	void ShowFlagshipWindow () {
		GameWindow.gameWindow.SwapView<FlagShipWindow>("FlagShipWindow",newWindow => {
			
		});
	}
	void ShowLeaderboardWindow () {
		GameWindow.gameWindow.SwapView<LeaderboardWindow>("LeaderboardWindow",newWindow => {
			
		});
	}

	void CheckBotAlert ()
	{
		// Fires only once the count passes the threshold and alert windows are allowed; otherwise
		// it waits for a later frame.
		if (dispatchCount > dispatchCountOffset && GameWindow.CanOpenAlertWindows()) {
			
			dispatchCount = 0;
			dispatchCountOffset = UnityEngine.Random.Range(noticeAmount, noticeAmount+10);

			// randomize which button is trusted
			bool isA = UnityEngine.Random.value>0.5f;
			
			string[] words = new string[]{"DOG","CAT","HOUSE","CAR","ROAD","SUN","RIVER","LAKE","FISH","TREE"};
			// Range 0 to 19 taken modulo 10 gives a word index of 0 to 9. indexB is the next word,
			// wrapping 9 to 0, so the two buttons always differ.
			int indexA = UnityEngine.Random.Range(0,words.Length*2) % words.Length;
			int indexB = (indexA+1)%words.Length;

			AlertDefinition alertDef = new AlertDefinition(){
				body = "To prove you are human, tap the "+words[indexA]+" button.",
				buttons = new List<AlertButton>(){
					new AlertButton(){
						text = isA?words[indexA]:words[indexB]
					},
					new AlertButton(){
						text = !isA?words[indexA]:words[indexB]
					}
				}
			};

			// The handler for the other word: it closes this view, returns to the planet view, and
			// sends a BotBanRequest with false.
			Action buttonA = ()=>{
				GameWindow.gameWindow.CloseView(false);
				GameWindow.gameWindow.ShowPlanetView();

				SpaceClient.Send(new BotBanRequest(SpaceClient.planet._id, false), BotBanRequestComplete); 
			};

			Action buttonB = ()=>{
				SpaceClient.Send(new BotBanRequest(SpaceClient.planet._id, true), BotBanRequestComplete); 
			};
			
			// The requested word sits in the first button when isA and in the second otherwise,
			// and buttonB, which reports success, is wired to that word in both cases.
			if(AlertWindow.Show (alertDef, isA?buttonB:buttonA, isA?buttonA:buttonB)){
				
			}
		}
	}

	private void BotBanRequestComplete (BotBanRequest request, ClientError error)
	{
		
	}

	/// <summary>
	/// Counts the send toward the human check before the request goes out. On error the loading
	/// window shows the message; on success the fleet window switches to the flight view.
	/// </summary>
	void DispatchNow(){

		dispatchCount++;

		LoadingWindow.Show(()=>{
			SpaceClient.Send (new DispatchRequest (SpaceClient.planet._id,dispatch,targetId,sendFlagship.selected),(request, error) => {
				
				
				if(error != null){
					LoadingWindow.SetCloseMessage(error.description);
				}else{
					LoadingWindow.Hide();
					WindowManager.defaultManager.getWindowOfType<FleetWindow>().ViewFlightView();
							
					TapjoyAction.DispatchedFleet(targetId);

					// trackAs is cleared after the first successful dispatch, so this block runs
					// once per SetTarget.
					if(!string.IsNullOrEmpty(trackAs)){
						int shipCount = 0;
						dispatch.ForEach(obj=>shipCount+=obj.amount);
						trackAs=null;
					}

				}
				
			});
		});

	}

	public override void Show ()
	{
		base.Show ();
	}

	public override void Hide ()
	{
		base.Hide ();
	}
}
