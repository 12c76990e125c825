/*
 * Fades the sprite's alpha back and forth between 0 and 1, advancing time by speed each frame.
 * Enabling the component shows the sprite fully, and disabling it makes the sprite fully
 * transparent.
 */
using UnityEngine;

[RequireComponent(typeof(GeekSprite))]
public class Pulse : MonoBehaviour {
	
	public float time;
    public float speed = 1;
	
	public GeekSprite sprite { get { return GetComponent<GeekSprite>(); } }
	
	protected void Awake() {
	    // Sets the initial alpha before any OnEnable or Update from this class changes it.
	    SetAlpha(enabled ? 1f : 0f);		
	}
	
	protected virtual void Update () {		
	
		time += Time.deltaTime*speed;
		// PingPong folds time into 0..1, so time 1.3 gives alpha 0.7.
		SetAlpha(Mathf.PingPong(time, 1f));
		
		
	}	
	
	protected void SetAlpha(float a) {
        // All four vertex colours are white, and only their alpha changes.
        sprite.config.colors = new[] {
            new Color(1f,1f,1f,a), 
            new Color(1f,1f,1f,a), 
            new Color(1f,1f,1f,a), 
            new Color(1f,1f,1f,a)
        };
        sprite.UpdateColors();		
	}
   
    protected virtual void OnDisable() {
		SetAlpha(0);
	}
	
	protected virtual void OnEnable() {
		SetAlpha(1);
	}
}
