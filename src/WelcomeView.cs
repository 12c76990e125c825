/*
 * A sub-window that adds nothing to SubWindow.
 */
using UnityEngine;

public class WelcomeView : SubWindow {
}
