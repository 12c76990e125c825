/*
 * Fetches a batch of battle reports from a remote endpoint, replays each one through
 * BattleEventProcessor and checks the replay against the report. Get runs as a coroutine started
 * from Start. It waits for the download, parses the "results" array and logs every processed tick.
 * It then compares per-type kill tallies with the losses each report records and logs a warning on
 * each mismatch. Finally it picks one report, leaning towards those with more ship entries, and
 * hands it to the BattleWindow to play.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
* 
* Tool to test out battle results as quickly as possible.
*/
public class BattleTester : MonoBehaviour 
{  
    void Start()
    {
    	StartCoroutine(Get());
    }

    IEnumerator Get()
	{
		WWW www = new WWW("http://admin.game.example/battlelogs.php?hey=YOUR_ACCESS_KEY");
        
        yield return www;

        var json = new JSONWrapper(www.text.Trim());

    	var battleReports = new List<BattleReport>();
    	// Reports are read from the "results" field into battleReports; ref lets Get fill the list
    	// created just above.
    	json.Get<BattleReport>("results", ref battleReports);

        foreach (BattleReport report in battleReports)
        {
            Debug.Log("========= REPORT =========");
            var result = BattleEventProcessor.Process(report);
            result.ForEach(obj => Debug.Log(obj));
            
            Debug.Log("--------- VALIDATE --------");

            // There is one counter per ship type known to ShipInfo, each starting at 0, so a type
            // with no kills still reads 0 during the comparison.
            var enemyCounter = new List<Ship>();
            var yourCounter = new List<Ship>();

            foreach (ShipInfo shipInfo in ShipInfo.GetList())
            {
                enemyCounter.Add(new Ship{ type = shipInfo.type, amount = 0 });
                yourCounter.Add(new Ship{ type = shipInfo.type, amount = 0 });
            }

            // Your attacks count as enemy losses and enemy attacks as your losses. For example,
            // two ticks in which your attacks each kill 3 of one type give that type 6 in
            // enemyCounter, and a report listing 6 lost passes. Every defender type must be among
            // ShipInfo.GetList(), since Find is used here without a null check.
            result.ForEach(tick =>
            {
                tick.yourAttacks.ForEach(exchange => { enemyCounter.Find(obj => obj.type == exchange.defender.type).amount += exchange.killed; });
                tick.enemyAttacks.ForEach(exchange => { yourCounter.Find(obj => obj.type == exchange.defender.type).amount += exchange.killed; });
            });

            Debug.Log("\t\tEnemy ships:");
            foreach (Ship ship in report.enemyShipsLost)
            {
                // "c:" is the count rebuilt from the ticks and "r:" is the count the report itself
                // records.
                Debug.Log(ship.type + " c:" + enemyCounter.Find(obj => obj.type == ship.type).amount + " r:" + ship.amount);

                if (enemyCounter.Find(obj => obj.type == ship.type).amount != ship.amount)
                {
                    Debug.LogWarning("--- VALIDATION FAILED ---");
                }
            }

            Debug.Log("\t\tYour ships:");
            foreach (Ship ship in report.yourShipsLost)
            {
                Debug.Log(ship.type + " c:" + yourCounter.Find(obj => obj.type == ship.type).amount + " r:" + ship.amount);

                if (yourCounter.Find(obj => obj.type == ship.type).amount != ship.amount)
                {
                    Debug.LogWarning("--- VALIDATION FAILED ---");
                }
            }
        }
        
        // Starts from the first report; an empty results list has no battle to play.
        if (battleReports.Count == 0)
        {
            yield break;
        }
        BattleReport selection = battleReports[0];

        // A report with more enemy or more own ship entries than the current choice replaces it
        // with about a 60% chance (Random.value above 0.4). The pick therefore varies between runs
        // while tending towards larger fleets.
        foreach (BattleReport report in battleReports)
        {
            if (report.enemyShips.Count > selection.enemyShips.Count && UnityEngine.Random.value > 0.4f)
            {
        		selection = report;	
            }

            if (report.yourShips.Count > selection.yourShips.Count && UnityEngine.Random.value > 0.4f)
            {
        		selection = report;	
            }
        }

        WindowManager.defaultManager.getWindowOfType<BattleWindow>().PlayBattle(selection);
	}
}
