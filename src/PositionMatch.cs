/*
 * Snaps this object to a target transform. In the editor, it also lays out its child buttons,
 * texts and separators in a row running out from the target's side. Children are found by name and
 * sorted by local x, and the side (left or right, top or bottom) is read from the target's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionMatch : MonoBehaviour {
	public Transform target;

	void Awake() {
		Realign();
	}
	
	public void Realign() {
		transform.position = target.position;
		if (!Application.isPlaying) {
			AlignHeights();
		}
	}

	[ContextMenu("AlignHeights")]
	public void AlignHeights() {
		// Any b in the target's name means bottom and any l means left, so a target named anchorBL
		// counts as bottom and left.
		bool isBottom = target.gameObject.name.ToLower().Contains("b");
		bool isLeft = target.gameObject.name.ToLower().Contains("l");
		float zPush = isBottom ? -1.13f:0f;
		
		List<Transform> buttonList = GetButtonList();
		List<Transform> textList = GetTextList();
		List<Transform> seperatorList = GetSeperator();
		float currentPush = 0.3f;
		// On the right side, the lists are reversed so the rightmost items are placed first,
		// moving leftwards.
		if (!isLeft) {
			buttonList.Reverse();
			textList.Reverse();
			seperatorList.Reverse();
		}
		// Each button index expects a text and a separator at the same index. Items are placed
		// from 0.3 outward, each centered on its own width with a 0.3 gap; widths 2 and 3 on the
		// left give centers at 1.3 and 4.1.
		for (int i = 0; i < buttonList.Count; i++) {
			float dir = isLeft ? 1f : -1f;
			Transform button = buttonList[i];
			Transform text = textList[i];
			Transform sep = seperatorList[i];
			float width = button.GetComponent<GeekSprite>().currentQuadData.meshWidth;
			button.localPosition = new Vector3((currentPush + width * 0.5f) * dir, 0.5270343f + zPush + (isBottom ? -0.09f:0f), 1f);
			text.localPosition = new Vector3(button.localPosition.x, 0.5522184f + zPush + (isBottom ? -0.09f:0f), 0.5f);
			// The separator sits 0.15 beyond the button's outer edge.
			sep.localPosition = new Vector3(button.localPosition.x + (width * 0.5f + 0.15f) * dir, 0.5867338f + zPush, -0.5f);
			currentPush += width;
			currentPush += 0.3f;
		}
	}
	
	public List<Transform> GetButtonList() {
		List<Transform> buttons = new List<Transform>();
		foreach(Transform trans in GetComponentsInChildren<Transform>()) {
			if (trans.gameObject.name.ToLower().Contains("button")) {
				buttons.Add(trans);
			}
		}
		// Names are matched by substring, so a child named ButtonText counts as both a button and
		// a text.
		buttons.Sort((x, y) => x.localPosition.x < y.localPosition.x ? -1 : 1);
		return buttons;
	}
	
	public List<Transform> GetTextList() {
		List<Transform> texts = new List<Transform>();
		foreach(Transform trans in GetComponentsInChildren<Transform>()) {
			if (trans.gameObject.name.ToLower().Contains("text")) {
				texts.Add(trans);
			}
		}
		texts.Sort((x, y) => x.localPosition.x < y.localPosition.x ? -1 : 1);
		return texts;
	}
	
	public List<Transform> GetSeperator() {
		List<Transform> separators = new List<Transform>();
		foreach(Transform trans in GetComponentsInChildren<Transform>()) {
			if (trans.gameObject.name.ToLower().Contains("seperator")) {
				separators.Add(trans);
			}
		}
		separators.Sort((x, y) => x.localPosition.x < y.localPosition.x ? -1 : 1);
		return separators;
	}
}
