// Stands in for the game's scene data, which does not exist here: the parts a scene holds that no
// serialized field of its window script points at, so the placeholder fill cannot make them, parts
// that sit inside others, and lists with an entry per item of the game's data. They are made before
// the window script, which looks for them on enable.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	internal static partial class Engine {
		static void AddSceneObjects (GameObject root, string name) {
			switch (name) {
			case "InitWindow":
				// The game's music player, tagged "Music" and kept across scene loads; a battle replay pauses it.
				GameObject music = new GameObject("Music");
				music.tag = "Music";
				music.AddComponent<AudioSource>();
				music.keepOnLoad = true;
				break;
			case "GameWindow":
				Add(root, "ResourcesPanel", "ResourcesPanel");
				// The mission guidance arrow; it finds the GameWindow camera by tag, so the scene leaves guiCamera empty.
				Add(root, "MissionGuidance", "MissionGuidance", c => Set(c, "guiCamera", null));
				// The back button, which the mission guidance finds by name.
				Add(root, "closeButton", "InputElement", c => Child(c.go, "CloseMenuButton"));
				break;
			case "BuildingInfoWindow":
				// Where the mission guidance's speed-up arrow points.
				Child(root, "SpeedUpArrowTarget");
				// The upgrade's button, label, next level, time and costs sit in upgradeContainer, which a
				// building at its top level hides.
				Add(root, "buildingView", "BuildingView", view => Within(view, "upgradeContainer", "nextLevelText", "timeText", "nextBonusText", "metalCostText", "powerCostText", "upgradeButtonText", "upgradeButton", "requirementsButton"));
				break;
			case "MissionWindow":
				// Where the mission guidance's objective arrow points.
				Child(root, "HelpTextTarget");
				break;
			case "LeaderboardWindow":
				// The league overview: a bar and a button per league the codex holds.
				Add(root, "leagueIntroView", "LeagueIntroView", view => {
					Entries(view, "items", "_leagues");
					Entries(view, "leagueButtons", "_leagues");
				});
				break;
			case "PlanetWindow":
				// A building site per Building.Type but None: its BuildingSelector, and the building's
				// PlanetBuildingModel in a child "model", whose model fields the scene leaves empty.
				Type selector = ScriptType("BuildingSelector"), model = ScriptType("PlanetBuildingModel");
				if (selector != null && model != null) {
					FieldInfo type = selector.GetField("type");
					foreach (object value in Enum.GetValues(type.FieldType)) {
						if (Convert.ToInt32(value) == 0) continue;
						GameObject site = Child(root, value.ToString());
						AddFilled(site, selector, FillLevels, c => type.SetValue(c, value));
						AddFilled(Child(site, "model"), model, 0, c => model.GetField("type").SetValue(c, value));
					}
				}
				Add(root, "shieldGenerator", "ShieldGenerator");
				break;
			case "FleetWindow":
				// The shipyard's build list: its template panel, which BuildView clones for the other ships, is the Fighter's.
				// The panel's time and costs sit in selectedView, which no ships to build hides.
				Add(root, "buildView", "BuildView", view => {
					GameObject prefab = (GameObject)view.GetType().GetField("prefab").GetValue(view);
					Add(prefab, null, "ShipBuildPanel", c => {
						SetEnum(c, "type", "Fighter");
						Within(c, "selectedView", "timeText", "metalText", "gasText");
					});
				});
				Add(root, "shipyardBusyView", "LoadBuildingBusyView", c => SetEnum(c, "type", "ShipYard"));
				// The colour tab's colour wheel: a textured mesh whose FleetColourButton reads the pixel under the tap.
				Component colours = Add(root, "fleetColourView", "FleetColourView");
				if (colours != null) {
					GameObject wheel = Child(colours.go, "FleetColourButton");
					wheel.AddComponent<MeshCollider>();
					wheel.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D();
					Add(wheel, null, "FleetColourButton");
				}
				break;
			case "ResearchWindow":
				Add(root, "busyView", "LoadBuildingBusyView", c => SetEnum(c, "type", "ResearchCenter"));
				break;
			case "ShopWindow":
				// A PurchasePanel per SpacePurchase.Type, and the promo code panel.
				Type pack = ScriptType("PurchasePanel");
				if (pack != null) {
					FieldInfo type = pack.GetField("type");
					GameObject packs = Child(root, "packs");
					foreach (object value in Enum.GetValues(type.FieldType)) AddFilled(Child(packs, value.ToString()), pack, FillLevels, c => type.SetValue(c, value));
				}
				Add(root, "promoCodePanel", "PromoCodePanel");
				break;
			case "ShieldsWindow":
				Add(root, "holidayShieldPanel", "HolidayShieldPanel");
				break;
			case "FlagShipWindow":
				// The commander tab, a CommanderView in the window's commanderView.
				Add(root, "commanderView", "CommanderView");
				// The medals tab: a count and an XP label per medal the codex holds.
				Add(root, "medalView", "MedalView", view => {
					Entries(view, "medalCounts", "_medalExp");
					Entries(view, "medalExp", "_medalExp");
				});
				break;
			case "ProfileWindow":
				// The options tab, an OptionsView in the window's optionsView, with its sound, fleet
				// notification, rate and quit buttons.
				Component options = Add(root, "optionsView", "OptionsView");
				if (options != null) {
					foreach (string part in new string[] { "SoundToggleButton", "ToggleNotificationsButton", "RateThisAppButton", "QuitApplicationButton" }) {
						Add(options.go, part, part);
					}
				}
				break;
			case "ScanWindow":
				// The cost view's scan button shows the window's own results view.
				Component results = Add(root, "resultsView", "ScanResultsView");
				Add(root, "costView", "ScanCostView", c => Set(c, "resultsView", results));
				break;
			case "FeedbackWindow":
				// A rookie alliance row's name opens that alliance.
				Add(root, "alliancesView", "RookieAlliancesView", view => {
					Component row = (Component)view.GetType().GetField("prefab").GetValue(view);
					SetEnum((Component)row.GetType().GetField("profile").GetValue(row), "profileType", "Alliance");
				});
				break;
			case "AlertAccountWindow":
				// The email and password form.
				Add(root, "UpdatePasswordForm", "UpdatePasswordForm");
				break;
			case "OldVersionWindow":
				// No Window script gives this screen a camera, so the scene holds one.
				Add(root, "GUICamera", "CameraInputHandler", null, 0);
				break;
			case "BattleWindow":
				// The battle replay's pool of weapon shots.
				Add(root, "WeaponManager", "WeaponManager");
				break;
			}
		}

		// Adds the script of that class, filled, to a new child of that name (or to parent itself when the
		// name is null); set runs before its Awake. A view (SubWindow) of the window starts hidden, as in Fill.
		// Nothing is made when the class does not exist.
		static Component Add (GameObject parent, string child, string script, Action<Component> set = null, int depth = FillLevels) {
			Type type = ScriptType(script);
			if (type == null) return null;
			return AddFilled(child == null ? parent : Hidden(Child(parent, child), parent.tr.parentTr == null && IsView(type)), type, depth, set);
		}

		// Points a reference field at value, dropping the blank placeholder the fill put there.
		static void Set (Component c, string field, Component value) {
			FieldInfo f = c.GetType().GetField(field);
			DestroyNow(((Component)f.GetValue(c)).go);
			f.SetValue(c, value);
		}

		// Fills a list or array field with a blank entry per item of a codex list: children 0, 1, … of a
		// child named after the field.
		static void Entries (Component c, string field, string codexList) {
			FieldInfo f = c.GetType().GetField(field);
			Type codex = Type.GetType("Codex, Assembly-CSharp"), type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			int count = ((ICollection)codex.GetField(codexList, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(codex.GetField("instance").GetValue(null))).Count;
			Array entries = Array.CreateInstance(type, count);
			GameObject holder = Child(c.go, field);
			for (int i = 0; i < count; i++) entries.SetValue(AddFilled(Child(holder, i.ToString()), type, FillLevels), i);
			f.SetValue(c, f.FieldType.IsArray ? entries : Activator.CreateInstance(f.FieldType, entries));
		}

		// Moves the parts of c named into the GameObject its field container names.
		static void Within (Component c, string container, params string[] parts) {
			Transform holder = ((GameObject)c.GetType().GetField(container).GetValue(c)).transform;
			foreach (string part in parts) ((Component)c.GetType().GetField(part).GetValue(c)).transform.parent = holder;
		}

		static void SetEnum (Component c, string field, string value) {
			FieldInfo f = c.GetType().GetField(field);
			f.SetValue(c, Enum.Parse(f.FieldType, value));
		}
	}
}
