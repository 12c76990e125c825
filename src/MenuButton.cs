/*
 * A Button that can also show or hide a bell sprite's renderer.
 */
using UnityEngine;

public class MenuButton : Button {
    public GeekSprite bell;

    private bool bellOn;

    public void SetAlert(bool on) {
        bellOn = on;
        bell.GetComponent<Renderer>().enabled = bellOn;
    }
}
