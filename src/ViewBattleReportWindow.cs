/*
 * Shows a battle report in a window and offers to replay the battle. ShowReport puts the window
 * into its loading state and passes a non-null report to Load, which stores it, fills the text
 * fields and builds one scroll row per ship type for each side. Whether the player first sees a
 * choice between report and replay depends on a PlayerPrefs flag per report id and on
 * CanShowBattle, which also decides if the top-right VIEW BATTLE menu entry is shown. The click
 * handlers read the stored report, so they do nothing until Load has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ViewBattleReportWindow : BaseWindow {
	/// <summary>
	/// Label of the menu entry; Add, Remove and SetVisible all find the entry by this text.
	/// </summary>
	private const string ViewBattleText = "VIEW BATTLE";
    public GameObject smallLoader;
    public TextMesh yourArmorBonusText;
    public TextMesh yourShieldBonusText;
    public TextMesh yourAttackBonusText;
    public TextMesh theirArmorBonusText;
    public TextMesh theirShieldBonusText;
    public TextMesh theirAttackBonusText;
    public TextMesh yourRatingIncreaseText;
    public GameObject prefab;
    public GameObject reportContainer;
    public GameObject optionsContainer;
    public GameObject couldNotLoadContainer;
    public TextMesh optionsTitleText;
    public InputElement viewReportOptionButton;
    public InputElement viewBattleOptionButton;
    public ProfileButton theirUserID;
    public TextMesh theirUserIDText;
    public ProfileButton yourUserID;

    public TextMesh yourUserIDText;
    public TextMesh metalWonText;
    public TextMesh gasWonText;
    public List<GameObject> infoItems = new List<GameObject>();
    public GameObject youNoShips;
    public GameObject enemyNoShips;
    /// <summary>
    /// Set by Load and read by both click handlers and CanShowBattle.
    /// </summary>
    public BattleReport report;
    public ScrollArea scrollArea;
    public TextMesh yourFlagshipText;
    public TextMesh theirFlagshipText;
    public TextMesh resultText;

    /// <summary>
    /// Reads the PlayerPrefs key "ViewedReport_" plus the id; a missing key gives 0, so a report
    /// counts as viewed only after SetViewedReport wrote 1.
    /// </summary>
    public bool hasViewedReport(StringID reportID)
    {
        return PlayerPrefs.GetInt("ViewedReport_" + reportID.ToString(), 0) == 1;
    }

    public void SetViewedReport(StringID reportID)
    {
        PlayerPrefs.SetInt("ViewedReport_" + reportID.ToString(), 1);
    }
    
    void Awake ()
    {
    }

	protected override void OnEnable() {
		base.OnEnable();
        // The report null test comes first so CanShowBattle, which dereferences report, is not
        // called before a report has been loaded.
        menu.Add(ViewBattleText, PanelMenu.Position.TopRight).inputAction += HandleViewBattleButtonAction;
        viewBattleOptionButton.inputAction += HandleViewBattleButtonAction;
        viewReportOptionButton.inputAction += HandleViewReportButtonAction;
        menu.SetVisible(this.report != null && CanShowBattle(), new[] { ViewBattleText });
	}

	protected override void OnDisable() {
		base.OnDisable();
        // Removes exactly what OnEnable added, so enabling the window again does not attach the
        // handlers twice.
        menu.Remove(ViewBattleText).inputAction -= HandleViewBattleButtonAction;
	    viewBattleOptionButton.inputAction -= HandleViewBattleButtonAction;
        viewReportOptionButton.inputAction -= HandleViewReportButtonAction;
	}

    /// <summary>
    /// Resets every panel to the loading state; a null report swaps the loader for the
    /// could-not-load panel and stops there.
    /// </summary>
    public void ShowReport(BattleReport report)
    {
        this.smallLoader.SetActive(true);
        this.reportContainer.SetActive(false);
        this.optionsContainer.SetActive(false);
        menu.SetVisible(false, new[] { ViewBattleText });
        this.couldNotLoadContainer.gameObject.SetActive(false);
        if (report == null)
        {
            this.smallLoader.SetActive(false);
            this.couldNotLoadContainer.SetActive(true);
            return;
        }

        this.Load(report);
    }

    void HandleViewBattleButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
	    // Ignores anything but a click, and any click before a report is loaded.
	    if (action != InputElement.InputAction.Click || report == null) {
            return;
	    }
        // A replay needs ships on both sides; with either list empty the player gets an alert and
        // no battle window opens.
        if (report.yourShips.Count == 0 || report.enemyShips.Count == 0) {
            AlertWindow.Show("Replay not available");
            return;
        }
        // Marking the report viewed makes the next Load skip the options panel.
        SetViewedReport(this.report._id);
        // The battle window is loaded by name, and the callback flags that a battle has been seen
        // before playing this report.
        WindowManager.defaultManager.HardLoadWindow<BattleWindow>("BattleWindow", (window) => {
            MissionGuidance.hasSeenBattle.current = true;
            window.PlayBattle(report);
        });
	}

	/// <summary>
	/// A replay is possible only when both sides have ship entries, the report's engine version is
	/// valid and the event stream read from the report validates against it; report must not be
	/// null.
	/// </summary>
	private bool CanShowBattle() {
        if (report.yourShips.Count == 0 || report.enemyShips.Count == 0) {
            return false;
        }

	    if (!report.IsValidEngineVersion()) {
            return false;
	    }

	    if (!BattleEventProcessor.Validate(BattleEventProcessor.Read(report), report)) {
            return false;
	    }

	    return true;
	}

    void HandleViewReportButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action == InputElement.InputAction.Click && report != null)
        {
            this.ShowReport();
        }
    }

    /// <summary>
    /// Switches from the options panel to the report panel and marks the report viewed.
    /// </summary>
    private void ShowReport()
    {
        this.reportContainer.SetActive(true);
        this.optionsContainer.SetActive(false);
        SetViewedReport(this.report._id);
    }

    void Load(BattleReport report)
    {
        this.report = report;
        // Destroys rows from an earlier report so reloading does not stack them.
        this.infoItems.ForEach(GameObject.Destroy);
        this.infoItems.Clear();
        this.smallLoader.SetActive(false);
        this.optionsTitleText.text = "Battle VS " + report.enemy.ToString();
        // An already viewed report, or one that cannot be replayed, opens straight on the report
        // panel; otherwise the player first picks between report and replay.
        if (hasViewedReport(report._id) || !CanShowBattle())
        {
            ShowReport();
        }
        else
        {

            this.optionsContainer.SetActive(true);
        }
        
        string shareMessage = "I just "+ report.state.ToString().ToUpper()+" a battle against " +
                              report.enemy.ToString() + ". I gained " + report.yourRatingIncrease.ThousandSeperate() +
                              " rating";
        var totalEnemyKilled = 0;
        report.enemyShipsLost.ForEach(obj => totalEnemyKilled += obj.amount);
        shareMessage += " and killed " + totalEnemyKilled.ThousandSeperate() +" enemy ships!";

        // Running y offsets for the left (yours) and right (enemy) columns; each row subtracts 1.5
        // before use, so the first row sits at 0.2 and the second at -1.3.
        float leftScroll = 1.7f;
        float rightScroll = 1.7f;
        this.yourUserIDText.text = SpaceClient.user._id.ToString();
        this.yourUserID.SetId(SpaceClient.user._id);
        this.theirUserIDText.text = report.enemy.ToString();
        this.theirUserID.SetId(report.enemy);

        // Bonuses are fractions scaled to percent; a bonus of 0.25 becomes 25 before formatting
        // and gets a % suffix.
        this.yourArmorBonusText.text = (report.yourArmorBonus * 100).ThousandSeperate() + "%";
        this.yourAttackBonusText.text = (report.yourAttackBonus * 100).ThousandSeperate() + "%";
        this.yourShieldBonusText.text = (report.yourShieldBonus * 100).ThousandSeperate() + "%"; ;
        this.theirArmorBonusText.text = (report.enemyArmorBonus * 100).ThousandSeperate() + "%";
        this.theirAttackBonusText.text = (report.enemyAttackBonus * 100).ThousandSeperate() + "%";
        this.theirShieldBonusText.text = (report.enemyShieldBonus * 100).ThousandSeperate() + "%";

        this.resultText.text = report.state.ToString().ToUpper();
        this.metalWonText.text = report.winnings.metal.ThousandSeperate();
        this.gasWonText.text = report.winnings.gas.ThousandSeperate();
        this.yourRatingIncreaseText.text = "+" + report.yourRatingIncrease.ThousandSeperate();
        // A null list means no flagship and an empty list means a flagship without equipment;
        // otherwise each item gets its own line, and every case starts with a newline.
        if (report.enemyFlagship == null)
        {
            theirFlagshipText.text = "\nNo Flagship";
        }
        else if (report.enemyFlagship.Count == 0)
        {
            theirFlagshipText.text = "\nNo equipment";
        }
        else
        {
            theirFlagshipText.text = string.Empty;
            report.enemyFlagship.ForEach(obj => theirFlagshipText.text += "\n" + obj.Wordify());
        }

        if (report.yourFlagship == null)
        {
            yourFlagshipText.text = "\nNo Flagship";
        }
        else if (report.yourFlagship.Count == 0)
        {
            yourFlagshipText.text = "\nNo equipment";
        }
        else
        {
            yourFlagshipText.text = string.Empty;
            report.yourFlagship.ForEach(obj => yourFlagshipText.text += "\n" + obj.Wordify());
        }
        GameObject go = null;
        int yourAmount = 0;
        // The no-ships markers follow the summed amounts, so a side whose entries all have amount
        // 0 still counts as having no ships.
        report.yourShips.ForEach(obj => yourAmount += obj.amount);
        int enemyAmount = 0;
        report.enemyShips.ForEach(obj => enemyAmount += obj.amount);
        this.youNoShips.SetActive(yourAmount == 0);
        this.enemyNoShips.SetActive(enemyAmount == 0);
        // Recomputes replay availability now that the new report is stored.
        menu.SetVisible(CanShowBattle(), new[] { ViewBattleText });
        // Each ship type except None can add one row to the left column and one to the right.
        foreach (var value in Enum.GetValues(typeof (Ship.Type)))
        {
            var shipType = (Ship.Type) value;
            if (shipType == Ship.Type.None)
            {
                continue;
            }
            int killedByEnemy = 0;
            // Sums every loss entry of this type, so duplicate entries are added together.
            report.yourShipsLost.ForEach(shipInfo => killedByEnemy += shipInfo.type == shipType ? shipInfo.amount : 0);
            int killedByYou = 0;
            report.enemyShipsLost.ForEach(shipInfo => killedByYou += shipInfo.type == shipType ? shipInfo.amount : 0);
            // Your row is shown only when some entry of this type has a non-zero amount.
            if (report.yourShips.Find(obj => obj.type == shipType && obj.amount != 0) != null)
            {
                var ship = report.yourShips.Find(obj => obj.type == shipType);
                // A zero-amount entry on your side is passed over above, so the enemy row for that
                // type is still listed.
                if (ship.amount == 0)
                {
                    continue;
                }
                go = GameObject.Instantiate(this.prefab);
                go.SetActive(true);
                go.transform.parent = this.scrollArea.target;
                go.transform.localPosition = this.prefab.transform.localPosition + new Vector3(.5f, leftScroll -= 1.5f, 0);
                this.infoItems.Add(go);
                var item = go.GetComponent<ReportItem>();
                item.typeText.text = shipType.ToString().Wordify() + ": " + (ship == null ? "0" : ship.amount.ThousandSeperate());
                item.detailText.text = "Lost: "+killedByEnemy.ThousandSeperate();
            }
            // An enemy entry with amount 0 gets no row.
            if (report.enemyShips.Find(obj => obj.type == shipType) != null)
            {
                var ship = report.enemyShips.Find(obj => obj.type == shipType);
                if (ship.amount == 0)
                {
                    continue;
                }
                go = GameObject.Instantiate(this.prefab);
                go.SetActive(true);
                go.transform.parent = this.scrollArea.target;
                go.transform.localPosition = this.prefab.transform.localPosition + new Vector3(9f, rightScroll -= 1.5f, 0);
                this.infoItems.Add(go);
                var item = go.GetComponent<ReportItem>();
                item.typeText.text = shipType.ToString().Wordify() + ": " + (ship == null ? "0" : ship.amount.ThousandSeperate());
                item.detailText.text = "Killed: " + killedByYou.ThousandSeperate();
            }

        }
        // Content height is the deeper column plus 11; three left rows end at -2.8 and one right
        // row at 0.2, giving 2.8 + 11 = 13.8.
        this.scrollArea.contentExtents.height = Mathf.Abs(Mathf.Max(Mathf.Abs(leftScroll), Mathf.Abs(rightScroll))) + 11;
        this.scrollArea.contentExtents.y = -this.scrollArea.contentExtents.height;
        this.scrollArea.ScrollToTop();
    }
}
