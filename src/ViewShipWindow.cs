/*
 * Fills the ship info panel from the Codex entry for a ship type and shows that ship's model.
 */
using UnityEngine;
using System;

public class ViewShipWindow : BaseWindow {

    public TextMesh titleText;
    public TextMesh descriptionText;
    public TextMesh armorText;
    public TextMesh damageText;
    public TextMesh shieldText;
    public TextMesh targetsText;
    public TextMesh cargoText;

    public ShipPrefab model;
	
	public void ShowShip(Ship.Type type) {
		var info = Codex.instance.Get(type);        
        titleText.text = info.type.ToString().Wordify();
        descriptionText.text = info.description.Wrap(40);
        armorText.text = info.hull.ThousandSeperate();
        damageText.text =  info.attack.ThousandSeperate();
        shieldText.text = info.shield.ThousandSeperate();
        targetsText.text = info.targets.ThousandSeperate();
        cargoText.text = info.cargo.ThousandSeperate();

        // Load destroys the previous model first, so switching ships leaves only one model.
        model.type = type;
        model.Load();
	}

}
