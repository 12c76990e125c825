// Stands in for the game's scene data, which does not exist here: the parts a scene holds that no
// serialized field of its window script points at, so the placeholder fill cannot make them. They
// are made before the window script, which looks for them on enable.
using System;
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
				Add(root, "buildView", "BuildView", view => {
					GameObject prefab = (GameObject)view.GetType().GetField("prefab").GetValue(view);
					Add(prefab, null, "ShipBuildPanel", c => SetEnum(c, "type", "Fighter"));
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
		// name is null); set runs before its Awake. Nothing is made when the class does not exist.
		static Component Add (GameObject parent, string child, string script, Action<Component> set = null, int depth = FillLevels) {
			Type type = ScriptType(script);
			if (type == null) return null;
			return AddFilled(child == null ? parent : Child(parent, child), type, depth, set);
		}

		// Points a reference field at value, dropping the blank placeholder the fill put there.
		static void Set (Component c, string field, Component value) {
			FieldInfo f = c.GetType().GetField(field);
			DestroyNow(((Component)f.GetValue(c)).go);
			f.SetValue(c, value);
		}

		static void SetEnum (Component c, string field, string value) {
			FieldInfo f = c.GetType().GetField(field);
			f.SetValue(c, Enum.Parse(f.FieldType, value));
		}
	}
}
