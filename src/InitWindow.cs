/*
 * Startup window. Awake sets up, in order, settings, crash reporting, alerts, notifications, a
 * store with one consumable product per purchase id, the client and its manager objects, alert
 * handlers and the named criteria factories. Start then loads the GameWindow and closes this
 * window only once the load has completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitWindow : Window {
	void Awake () {
        GameSettings.Init();
        // The crash-log endpoint default is set after settings exist and before
        // CrashLogger.ReportCrashes runs.
        GameSettings.instance.definition.crashLogURL.defaultedValue = "http://api.game-server.example/";

        CrashLogger.ReportCrashes();
        Rawplot.Init();
        Alerts.Init();
        Notifications.instance.Init();
        LocalNotifications.Init();

        List<StoreProduct> products = new List<StoreProduct>();
        foreach(string productId in SpacePurchase.ProductIDList()) {
            products.Add(new StoreProduct(productId, StoreProductType.CONSUMABLE));
        }
        StoreManager.instance.Init(products);

        SpaceClient.Init();
        new GameObject().AddComponent<SpaceClientManager>();
        new GameObject().AddComponent<SpaceManager>();
        new GameObject().AddComponent<CustomRemoteActionHandler>();

        SpaceStoreManager.Init();

        // A single handler instance serves three alert keys.
        CustomAlertHandler alertHandler = new GameObject().AddComponent<CustomAlertHandler>();
        Alerts.AddHandler("internal", alertHandler);
        Alerts.AddHandler("custom_elite", alertHandler);
        Alerts.AddHandler("custom_account", alertHandler);

        // Each name maps to a factory delegate that builds a fresh criteria object on every call.
        Criteria.AddCriteria("LevelCriteria", delegate() { return new LevelCriteria(); });
		Criteria.AddCriteria("MissionCriteria", delegate() { return new MissionCriteria(); });
		Criteria.AddCriteria("ResourceCriteria", delegate() { return new ResourceCriteria(); });
        Criteria.AddCriteria("EliteCriteria", delegate() { return new EliteCriteria(); });
        Criteria.AddCriteria("EmailCriteria", delegate() { return new EmailCriteria(); });

        EventsManager.Init();
        AlertManager.Init();

        // graphicsMemorySize is in megabytes; more than 1024 raises the quality level to 3, and
        // anything less leaves it unchanged.
        if(SystemInfo.graphicsMemorySize > 1024) {
            QualitySettings.SetQualityLevel(3);
        }
	}

	protected override void Start () {
		base.Start ();
		// The callback runs after GameWindow has loaded, so this window stays open until then.
		LoadWindow<GameWindow>("GameWindow", delegate(GameWindow newWindow) { Close(); });
	}
}
