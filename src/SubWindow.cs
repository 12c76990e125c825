/*
 * Base for panels shown and hidden by toggling their GameObject. Show activates, refreshes and
 * hands the panel to the help window, and the base Refresh plays the shield effect.
 */
using UnityEngine;

public class SubWindow : MonoBehaviour {
	public virtual void Show() {
		gameObject.SetActive(true);
		Refresh();
		HelpWindow.Show(this);
	}

	public virtual void Hide() {
		gameObject.SetActive(false);
	}

	public virtual void Refresh() {
		ShieldEffect.ShowEffect();
	}
}
