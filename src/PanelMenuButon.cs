/*
 * A button for the top menu bar. Set writes the label, widens the sprite to fit the text and
 * refits the input collider. Select and Deselect swap between two panel sprites and flip the text
 * between black and white. A release that counts as a click plays the shared Button click sound.
 */
using UnityEngine;

[RequireComponent(typeof(GeekSprite))]
[RequireComponent(typeof(InputElement))]
public class PanelMenuButon : MonoBehaviour {
    public TextMesh text;
	
    public GeekSprite sprite { get { return GetComponent<GeekSprite>(); } }
    public InputElement input { get { return GetComponent<InputElement>(); }}    
       
    public void Set(string text) {
        
        this.text.text = text;

        Vector3 size, center;
        // Measures the rendered label, passing 0.2 as padding to QuadData.Bounds.
        QuadData.Bounds(this.text.transform, out size, out center, 0.2f);
        
        // The width is 3.5 times the text width with a floor of 5; text 2 wide gives 7, and text 1
        // wide gives 5.
        sprite.config.scaleX = Mathf.Max(size.x*3.5f, 5f);
        sprite.RegenerateMesh();
        // Refit after the mesh is rebuilt, because PanelMenu spaces buttons by their BoxCollider
        // width.
        input.MatchBoxCollider();
    }

    private void OnEnable() {
        input.inputAction += Input_inputAction;
    }

    private void OnDisable() {
        input.inputAction -= Input_inputAction;
    }

    private void Input_inputAction(InputElement element, InputElement.InputAction action, IInput input) {
        if (action == InputElement.InputAction.UP && input.IsConsideredClick()) {
            Button.PlayClickSound();
        }
    }
	
	
	public void Deselect() {
	    sprite.SwapSprite(new GeekSpriteReference("NewUISprites", "PanelButton"));
        text.color = Color.white;		
	}
	
	public void Select() {
	    sprite.SwapSprite(new GeekSpriteReference("NewUISprites" , "PanelButtonSelected"));
        text.color = Color.black;		
	}

	[ContextMenu("Test")]
	private void Test() {
		Set("ADASD".ZeroPadLeft(Random.Range(0,12)));
	}
	
}
