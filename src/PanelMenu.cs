/*
 * Lays out a top bar of buttons cloned from a hidden prefab, in two rows. The left row grows
 * rightward from its container and the right row grows leftward, each ending at a cap object. Add,
 * Remove and SetVisible edit the row lists and then call Resize to reposition buttons and caps.
 * Update watches the screen width to stretch the background and move both containers near the
 * screen edges. Buttons are looked up by label text, so labels act as keys and the first match
 * wins. The help and close buttons highlight while pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelMenu : MonoBehaviour {

    public delegate bool OnSelect();
    public enum Position { TopLeft, TopRight }
    
    public PanelMenuButon prefab;
    public GameObject topLeftCap;
    public GameObject topRightCap;
    public Camera uiCamera;
    public GeekSpriteWorldSizing panelBackground;

    /// <summary>
    /// List order is layout order; hidden entries stay in the list but take no space.
    /// </summary>
    private List<PanelMenuButon> topLeft = new List<PanelMenuButon>();
    private List<PanelMenuButon> topRight = new List<PanelMenuButon>();
    /// <summary>
    /// Starting at 0 makes the first Update always run the width layout.
    /// </summary>
    private int lastWidth = 0;
    private float leftMenuOffset;
    private float rightMenuOffset;

    public GameObject topLeftContainer;
    public GameObject topRightContainer;
    
    public PanelMenuButon help;
    public PanelMenuButon close;

    private void Awake() {
        // The template stays hidden; Add activates each clone.
        prefab.gameObject.SetActive(false);                
    }
    
    private void OnEnable() {
        Resize();
        help.input.inputAction += OnHelpAction;
        close.input.inputAction += OnCloseAction;
    }

    private void OnDisable() {
        help.input.inputAction -= OnHelpAction;
        close.input.inputAction -= OnCloseAction;
    }


    private void Update() {
       
        if (Screen.width != lastWidth) {
            lastWidth = Screen.width;

            Vector3 left = uiCamera.ViewportToWorldPoint(new Vector3(0,0,0));
            Vector3 right = uiCamera.ViewportToWorldPoint(new Vector3(1,0,0));
            float totalWidth = right.x - left.x;

            // Example: a view 20 units wide gives a background 13.9 wide and containers at -7 and
            // 7.
            panelBackground.worldSizeX = (totalWidth - 6.1f);
            panelBackground.Rescale();

            leftMenuOffset = - (totalWidth/2) + 3f;
            rightMenuOffset = totalWidth/2 - 3f;
            Resize();

            topLeftContainer.transform.localPosition = new Vector3(leftMenuOffset, 0f, 0f);
            topRightContainer.transform.localPosition = new Vector3(rightMenuOffset,0f, 0f);
        }
    }

    public Vector3 GetPosition(string text) {
        // The left row is searched before the right row.
        var button = topLeft.Find(o => o.text.text == text) ?? topRight.Find(o => o.text.text == text);

        if (button == null) {
            // A point far above the bar stands in for a label that was not found.
            return new Vector3(0f, 1000f, 0f);
        }
        
        return button.transform.position;
    }
   
    private void OnHelpAction(InputElement element, InputElement.InputAction action, IInput input) {
        if (action == InputElement.InputAction.DOWN) {
            help.Select();
        } else if (action != InputElement.InputAction.MOVE) {
            help.Deselect();
        }
    }

    private void OnCloseAction(InputElement element, InputElement.InputAction action, IInput input) {
        if (action == InputElement.InputAction.DOWN) {
            close.Select();
        } else if (action != InputElement.InputAction.MOVE) {
            close.Deselect();
        }
    }
    
    public InputElement Add(string text, Position position = Position.TopLeft) {

        var button = Instantiate(prefab.gameObject).GetComponent<PanelMenuButon>();        
        button.gameObject.SetActive(true);
        button.Set(text);
        // The clone takes the prefab's position and parent; an unmatched Position leaves it there
        // and out of both lists.
        button.transform.position = prefab.transform.position;
        button.transform.parent = prefab.transform.parent;
        
        if (position == Position.TopLeft) {
            topLeft.Add(button);
            button.transform.parent = topLeftContainer.transform;
            
        } else if (position == Position.TopRight) {
            topRight.Add(button);
            button.transform.parent = topRightContainer.transform;
        }

        Resize();

        // Callers subscribe to the returned InputElement to react to the new button.
        return button.input;
    }

    private IEnumerable<PanelMenuButon> All() {
        foreach (var button in topLeft) {
            yield return button;
        }

        foreach (var button in topRight) {
            yield return button;
        }
    }

    public void Select(string text) {        
        foreach (var button in All()) {
            if (button.text.text == text) {
                button.Select();
            } else {
                button.Deselect();
            }
        }
    }

    public InputElement Remove(string text) {
        // Only the first matching button is removed, trying the left row first; Resize runs even
        // when nothing matched.
        var input = Remove(topLeft, text) ?? Remove(topRight, text);
        Resize();            
        return input;
    }

    private InputElement Remove(List<PanelMenuButon> buttons, string text) {
        var button = buttons.Find(o => o.text.text == text);

        if (button != null) {
            // It is dropped from the list before Destroy, so Resize no longer lays it out.
            buttons.Remove(button);            
            Destroy(button.gameObject);
        }

        return button == null ? null : button.input;
    }


    public void SetVisible(bool state, params string[] texts) {
        // The non-short-circuit | makes both rows update even when the first one changed.
        bool changed = SetVisible(topLeft, state, texts) | SetVisible(topRight, state, texts);

        if (changed) {
            Resize();
        }
    }

    private bool SetVisible(List<PanelMenuButon> buttons, bool state, params string[] texts) {
        bool changed = false;

        foreach(string text in texts) {
            var button = buttons.Find(o => o.text.text == text);

            // Unknown labels and buttons already in the requested state do not count as a change,
            // so no Resize happens.
            if (button == null || button.gameObject.activeSelf == state) {
                continue;
            }

            button.gameObject.SetActive(state);
            changed = true;
        }

        return changed;
    }



    private void Resize() {
        Resize(topLeft, topLeftCap, 1);
        Resize(topRight, topRightCap, -1);
    }

    private void Resize(List<PanelMenuButon> buttons, GameObject cap, float dir) {
        // dir 1 lays the left row toward +x and dir -1 lays the right row toward -x, with 0.03
        // gaps.
        var offset = 0.03f * dir;

        for (int i = 0; i < buttons.Count; ++i) {            
            var button = buttons[i];

            if (!button.gameObject.activeSelf) {
                continue;
            }

            float width = button.GetComponent<BoxCollider>().size.x;
            // Each step moves to a button's centre and then past its far edge. With dir 1 and
            // widths 2 and 4, the centres land at 1.03 and 4.06, offset ends at 6.09, and the cap
            // sits at 6.06.
            offset += width * 0.5f * dir;

            button.transform.localPosition = new Vector3(offset, button.transform.localPosition.y, button.transform.localPosition.z);
            offset += (0.03f + width * 0.5f) * dir;
        }

        // With an empty list the cap ends at -0.03*dir; a list whose buttons are all hidden leaves
        // the cap at 0.
        if (buttons.Count == 0) {
            offset -= 0.03f * dir;
        }

        cap.transform.localPosition = new Vector3(offset - 0.03f * dir, cap.transform.localPosition.y, cap.transform.localPosition.z);
    }
}
