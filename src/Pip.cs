/*
 * A Pulse whose fading pauses while pulse is false, leaving the alpha where it stopped.
 */
using UnityEngine;

/// <summary>
/// Flashing pip. 
/// </summary>
public class Pip : Pulse {

    public bool pulse = true;

    protected override void Update() {
        if (!pulse) {
            return;
        }

        base.Update();
    }
}
