/*
 * A numeric stepper. A tap adds or subtracts one, and holding past holdDelay ramps the value each
 * frame. Range mode eases from the value at press toward max or min over timeToMax seconds. The
 * other mode steps by 10 per frame. Subscribers to OnCountChanged always receive a value clamped
 * to [min, max], but current itself is stored without that clamp.
 */
using UnityEngine;

[RequireComponent(typeof(InputElement))]
public class IncrementalButton : MonoBehaviour {

    public enum Mode {  Range, Infinate }

    private InputElement _input;
    
    public int min = 0;
    public int max = 1000;
    public Mode mode;
    public bool deincrement;

    public int current;
    private float downTime = 0;
    public float holdDelay = .8f;
    public float timeToMax = 3;
    /// <summary>
    /// Value of current when the press began; the Range ramp interpolates from it.
    /// </summary>
    private float downCurrent = 0;

    private bool isDown = false;

    public event System.Action<int> OnCountChanged;

    public InputElement input {
        get { return _input == null ? _input = GetComponent<InputElement>() : _input; }
    }

    private void OnEnable() {
        input.inputAction += HandleInputAction;
    }

    private void HandleInputAction(InputElement element, InputElement.InputAction action, IInput input) {

        // Start increasing
        if (action == InputElement.InputAction.DOWN)
        {
            isDown = true;
            downCurrent = current;
        }

        // Single increment/deincrement
		if (action == InputElement.InputAction.UP || action == InputElement.InputAction.CANCELLED || action == InputElement.InputAction.OUT) {
            isDown = false;
            // This runs on every release, exit or cancel, so a long hold also gets one extra step
            // added to the ramped value when it ends.
            current += deincrement ? -1 : 1;
            downTime = 0;

            RaiseCountChangedEvent(current);
            return;
               
        }

    }

    private void OnDisable() {
        input.inputAction -= HandleInputAction;
    }

    private void RaiseCountChangedEvent(int amount) {
        // The clamp changes only the reported value, not the current field.
        amount = Mathf.Clamp(amount, min, max);
        
        if (OnCountChanged != null)
            OnCountChanged(amount);
    }


    void Update()
    {
        if (isDown)
        {
            downTime += Time.deltaTime;

            if (downTime > holdDelay)
            {                
                // Ranging from the min at .8 seconds to 3 seconds to hit the cap
                if (mode == Mode.Range)
                {
                        // Elapsed hold time past the delay is capped at timeToMax, then cubed as a
                        // fraction. With holdDelay 0.8 and timeToMax 3, downTime 2.3 gives
                        // (1.5/3)^3 = 0.125, so downCurrent 100 and max 1000 give ceil(212.5) =
                        // 213.
                        float percentage = Mathf.Pow(  (downTime - holdDelay > timeToMax  ? timeToMax : downTime - holdDelay)  / timeToMax, 3f);
                        if (deincrement)
                        {
                            // Floor moves toward min, mirroring the Ceil used for increments.
                            current = Mathf.FloorToInt(downCurrent - (downCurrent - min)*percentage);                
                        }
                        else
                        {
                            current = Mathf.CeilToInt(downCurrent + (max - downCurrent) * percentage);                
                        }
                        
                    }
                // One after another 
                else
                {                                    
                    // Once past the delay this fraction is above 0 and at most 1, so CeilToInt
                    // yields 1 and every frame moves current by exactly 10.
                    float percentageSpeed = Mathf.Pow( (downTime - holdDelay > timeToMax ? timeToMax : downTime - holdDelay) / timeToMax, 3f);
                    current += (deincrement ? -1 : 1)*(Mathf.CeilToInt(percentageSpeed)*10);
                }
                
                // Raised every frame past the delay, even when the value did not change.
                RaiseCountChangedEvent(current);
                
            }
        }
    }
}
