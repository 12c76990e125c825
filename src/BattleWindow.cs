/*
 * Plays back a battle report as a sequence of animated exchanges. PlayBattle turns the report into
 * ticks, adds ship models for both sides to one shared cache, and starts a coroutine that takes
 * ticks one at a time. Each exchange asks SceneCreator to choose and place ships from that cache,
 * updates the progress bar and the alternating text lines, and waits five seconds. After the last
 * tick the result panel appears, then the game window loads and opens the report view. Ship models
 * call Find to pick targets among the active ships, and Update removes hidden ones from that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleWindow : Window {
	public const float SHIP_DISTANCE_SPREAD = 6f;
	private List<BattleTick> battleTicks;
	private BattleReport report;
	private BattleTick currentTick;
	private List<ShipBattleModel> shipCache = new List<ShipBattleModel>();
	private List<ShipBattleModel> activeShips = new List<ShipBattleModel>();
	public BattleCamera battleCamera;
	public BattleProgressBar progressBar;
	private float totalPlayerShipsDestroyed;
	private float totalEnemyShipsDestroyed;
	public int tick;
	public TextMesh infoLineA;
	public TextMesh infoLineB;
	public TextMesh resultTitleText;
	public TextMesh resultDescriptionText;
	public TextMesh resultRatingText;
	public TextMesh playerNameText;
	public TextMesh enemyNameText;
	public InputElement skipButton;
	public GameObject loadingContainer;
	public GameObject uiContainer;
	public GameObject resultContainer;

	/// <summary>
	/// Ship cap per side, set from half the reported system memory in megabytes: above 1000 gives
	/// 30, above 500 gives 26, otherwise 20. For example, 1536 MB halves to 768, which gives 26.
	/// </summary>
	public static int MAX_SHIPS_PER_SIDE {
		get {
			if (SystemInfo.systemMemorySize * 0.5f > 1000) {
				return 30;
			} else if (SystemInfo.systemMemorySize * 0.5f > 500) {
				return 26;
			} else {
				return 20;
			}
		}
	}

	/// <summary>
	/// Allows eight particles per ship on one side.
	/// </summary>
	public static int MAX_PARTICALS {
		get { return MAX_SHIPS_PER_SIDE * 8; }
	}

	/// <summary>
	/// Must run before playback, because it sets report and battleTicks, which MoveNext and
	/// ShowAttack read. It starts the playback coroutine and then fills in the result panel text
	/// that StartPlayBack shows at the end.
	/// </summary>
	public void PlayBattle(BattleReport report) {
		this.report = report;
		this.battleTicks = BattleEventProcessor.Read(report);
		playerNameText.text = SpaceClient.user.username;
		enemyNameText.text = report.enemy.ToString();
		var enemyParent = new GameObject("EnemyShips");
		var playerParent = new GameObject("YourShips");
		enemyParent.transform.parent = this.transform;
		playerParent.transform.parent = this.transform;
		var allShipTypes = new List<Ship.Type>();
		foreach (var ship in report.yourShips) {
			// Adds at most MAX_SHIPS_PER_SIDE + 1 models per ship entry. With a cap of 26, 500
			// fighters add 27 models, and SceneCreator later draws only from these.
			for (int i = 0; i < ship.amount && i < MAX_SHIPS_PER_SIDE + 1; i++) {
				var prefab = ShipPrefab.LoadBattleModel(ship.type);
				var model = prefab.GetComponent<ShipBattleModel>();
				model.battle = this;
				model.SetType(ship.type);
				shipCache.Add(model);
			}
		}
		allShipTypes.Clear();
		// Enemy models go into the same shared cache. Their side is set later by SceneCreator
		// through isPlayer, not here.
		foreach (var ship in report.enemyShips) {
			for (int i = 0; i < ship.amount && i < MAX_SHIPS_PER_SIDE + 1; i++) {
				var prefab = ShipPrefab.LoadBattleModel(ship.type);
				var model = prefab.GetComponent<ShipBattleModel>();
				model.battle = this;
				model.SetType(ship.type);
				shipCache.Add(model);
			}
		}
		StartCoroutine(StartPlayBack());
		loadingContainer.SetActive(false);
		uiContainer.SetActive(true);
		// Any state other than Draw or Lost reads as WON!.
		resultTitleText.text = report.state == BattleReport.State.Draw ? "DRAW" : report.state == BattleReport.State.Lost ? "LOST" : "WON!";
		resultRatingText.text = StringExtensions.ThousandSeperate(report.yourRatingIncrease);
		if (report.state == BattleReport.State.Draw) {
            resultDescriptionText.text = String.Format("The battle with {0} was a draw!", report.enemy.ToString());
        } else if (report.state == BattleReport.State.Lost) {
            resultDescriptionText.text = String.Format("Your ships were destroyed, {0} was victorious.", report.enemy.ToString());
        } else { 
            resultDescriptionText.text = String.Format("You wiped out {0}'s fleet, victory is yours!", report.enemy.ToString());
        }
	}

	/// <summary>
	/// Pauses the object tagged Music while this window is enabled. OnDisable resumes it and
	/// removes the skip handler added here.
	/// </summary>
	private void OnEnable() {
		skipButton.inputAction += HandleSkipButtonAction;
		GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().Pause();
	}

	private void OnDisable() {
		skipButton.inputAction -= HandleSkipButtonAction;
		GameObject.FindGameObjectWithTag("Music").GetComponent<AudioSource>().Play();
	}

    /// <summary>
    /// Only a click that ends in an Up action leaves playback early. Other input is ignored.
    /// </summary>
    private void HandleSkipButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
		if (!input.IsConsideredClick()) {
			return;
		}
		if (action != InputElement.InputAction.Up) {
			return;
		}
		BackToReport();
	}

	/// <summary>
	/// Plays each tick to completion in order. It then waits 2 seconds before showing the result
	/// panel and 4 more before leaving, so the panel stays up about 4 seconds.
	/// </summary>
	private IEnumerator StartPlayBack() {
		while (MoveNext()) {
			yield return StartCoroutine(ShowTick(currentTick));
		}
		yield return new WaitForSeconds(2f);
		resultContainer.SetActive(true);
		yield return new WaitForSeconds(4f);
		BackToReport();
	}


	/// <summary>
	/// Waits frame by frame until the manager finishes loading. It swaps to the report view only
	/// when IsViewingWindow returns false.
	/// </summary>
	private static IEnumerator LoadReportView(GameWindow window, BattleReport report) {
		while (window.myManager.isLoading) {
			yield return new WaitForEndOfFrame();
		}
		if (!window.IsViewingWindow()) {
			window.SwapView<ViewBattleReportWindow>("ViewBattleReportWindow", delegate(ViewBattleReportWindow battleReportWindow) {
				battleReportWindow.ShowReport(report);
			});
		}
	}

	/// <summary>
	/// Hard-loads the game window and, once loading completes, runs LoadReportView on that window's
	/// coroutine runner rather than this one.
	/// </summary>
	private void BackToReport() {
		var id = report._id;
		WindowManager.onWindowLoadComplete<GameWindow> callback = delegate(GameWindow window) {
			window.StartCoroutine(LoadReportView(window, report));
		};
		myManager.HardLoadWindow<GameWindow>("GameWindow", callback);
	}

	//THE NEXT VALUE WILL PROGRESS THE BATTLEWINDOW TO NEXT TICK
	private bool MoveNext() {
		// Takes ticks from the front of the list, so the list empties as playback advances.
		// currentTick keeps the last tick taken, and the method returns false once none remain.
		if (battleTicks.Count == 0) {
			return false;
		}
		currentTick = battleTicks[0];
		battleTicks.RemoveAt(0);
		return true;
	}

	/// <summary>
	/// All of the player's exchanges in a tick play before any of the enemy's, and each one is
	/// awaited in full.
	/// </summary>
	private IEnumerator ShowTick(BattleTick tick) {
		foreach (var exchange in tick.yourAttacks) {
			yield return StartCoroutine(ShowAttack(exchange, true));
		}
		foreach (var exchange in tick.enemyAttacks) {
			yield return StartCoroutine(ShowAttack(exchange, false));
		}
	}

	private IEnumerator ShowAttack(BattleExchange exchange, bool isPlayer) {
		// Skips an exchange whose attacker has zero targets or zero attack, with no delay.
		if (exchange.attacker.info.targets == 0 || exchange.attacker.info.attack == 0) {
			yield break;
		}
		// Hides every cached model before the next scene is built, so SceneCreator treats all of
		// them as free.
		shipCache.ForEach(obj => obj.SetBattleState(false, Color.black));
		activeShips = SceneCreator.CreateBattleScene(exchange, shipCache, battleCamera, isPlayer, report.yourColor, report.enemyColor);
		if (!isPlayer) {
			// Enemy attacks set the player's killed fraction, and player attacks set the enemy's.
			this.totalPlayerShipsDestroyed = exchange.totalPercentKilled;
		}
		if (isPlayer) {
			this.totalEnemyShipsDestroyed = exchange.totalPercentKilled;
		}
		if (totalPlayerShipsDestroyed < totalEnemyShipsDestroyed) {
			progressBar.progress = totalEnemyShipsDestroyed == 0 ? totalPlayerShipsDestroyed : totalPlayerShipsDestroyed / totalEnemyShipsDestroyed;
		} else {
			progressBar.progress = totalPlayerShipsDestroyed == 0 ? totalEnemyShipsDestroyed : totalEnemyShipsDestroyed / totalPlayerShipsDestroyed;
		}
		// Bar target is 0.5 + (playerLost − enemyLost) / 2. For example, if the player lost 0.2
		// and the enemy 0.6, this gives 0.5 − 0.4 + 0.2 = 0.3.
		var playerShare = 0.5f * (1 - totalPlayerShipsDestroyed);
		var enemyShare = 0.5f * (1 - totalEnemyShipsDestroyed);
		progressBar.progress = 0.5f - playerShare + enemyShare;
		this.tick++;
		// Tick parity decides which line gets the new message: even ticks write infoLineA, and the
		// other line scales out.
		TextMesh newLine = this.tick % 2 == 0 ? infoLineA : infoLineB;
		TextMesh oldLine = newLine == infoLineB ? infoLineA : infoLineB;
		if (isPlayer) {
			// Adds an s to the attacker's type only for amounts above one; the defender's type
			// always gets one.
			string att = "Your " + StringExtensions.ThousandSeperate(exchange.attacker.amount) + " " + StringExtensions.Wordify(exchange.attacker.type.ToString()) + (exchange.attacker.amount > 1 ? "s" : string.Empty);
			string def = StringExtensions.ThousandSeperate(exchange.killed) + " of " + report.enemy.ToString() + "'s " + StringExtensions.Wordify(exchange.defender.type.ToString()) + "s";
			newLine.text = (att.SetGreen() + " killed " + def.SetRed()).Wrap(120);
		} else {
			string att = report.enemy.ToString() + "'s " + StringExtensions.ThousandSeperate(exchange.attacker.amount) + " " + StringExtensions.Wordify(exchange.attacker.type.ToString()) + (exchange.attacker.amount > 1 ? "s" : string.Empty);
			string def = StringExtensions.ThousandSeperate(exchange.killed) + " of your " + StringExtensions.Wordify(exchange.defender.type.ToString()) + "s";
			newLine.text = (att.SetRed() + " killed " + def.SetGreen()).Wrap(120);
		}
		newLine.transform.position = new Vector3(0, -5, 1);
		// The new line scales up to full size while the old one, at the same position, scales to
		// zero.
		DScaleTween scaleTween = newLine.gameObject.AddComponent<DScaleTween>();
		scaleTween.scaleTo(Vector3.one);
		oldLine.transform.position = new Vector3(0, -5, 1);
		scaleTween = oldLine.gameObject.AddComponent<DScaleTween>();
		scaleTween.scaleTo(Vector3.zero);
		DMoveTween moveTween = oldLine.gameObject.AddComponent<DMoveTween>();
		moveTween.moveToRelative(new Vector3(0, 0, 0));
		// Runs five separation passes so ships placed inside each other's ranges are pushed apart
		// before the 5-second wait.
		for (int i = 0; i < 5; i++) {
			PushAllShips(1f);
		}
		yield return new WaitForSeconds(5f);
	}

	/// <summary>
	/// For each pair of ships closer than the sum of their avoidance ranges, moves both apart along
	/// the line between them, each by half the overlap times force. Distance is floored at 0.1
	/// before dividing. Example: ranges 2 and 2 at distance 3 give ratio (3−4)/3 = −1/3, so each
	/// ship moves 0.5 away and they end 4 apart.
	/// </summary>
	private void PushAllShips(float force) {
		for (int i = 0; i < activeShips.Count; i++) {
			ShipBattleModel shipA = activeShips[i];
			for (int j = i + 1; j < activeShips.Count; j++) {
				ShipBattleModel shipB = activeShips[j];
				var v = shipA.transform.position - shipB.transform.position;
				var distance = Vector3.Distance(shipA.transform.position, shipB.transform.position);
				var minDistance = (shipA.avoidanceRange + shipB.avoidanceRange) * 1f;
				if (distance < 0.1f) {
					distance = 0.1f;
				}
				if (distance >= minDistance) {
					continue;
				}
				var ratio = (distance - minDistance) / distance;
				var vector = new Vector3(v.x, v.y, v.z) * 0.5f * ratio * force;
				shipA.transform.position -= vector;
				shipB.transform.position += vector;
			}
		}
	}

	/// <summary>
	/// Shuffles the active ships first, each by a random key drawn once, so that repeated searches
	/// do not always return the same match.
	/// </summary>
	public ShipBattleModel Find(Predicate<ShipBattleModel> search) {
		// Replaces activeShips with the shuffled list, so its order changes on every call from any
		// ship.
		activeShips = activeShips.OrderBy (obj => UnityEngine.Random.value).ToList ();
		return activeShips.Find(search);
	}

	void Update() {
		// Until the first tick is taken, nothing is pruned. After that, ships hidden by deaths or
		// scene resets are dropped so Find and PushAllShips see only shown ones.
		if (currentTick == null) {
			return;
		}
		activeShips.RemoveAll(obj => !obj.gameObject.activeSelf);
	}
}
