/*
 * Pans and tilts a camera kept on a constraint collider. Drag deltas from the CameraInputHandler
 * move target across the XZ plane. Constrain then snaps this transform onto the collider's top
 * surface and tilts it by depth. Constrain runs in Start, every LateUpdate and after each input
 * event. The far and near reference points are captured once in Awake, so the constraint must
 * already be assigned by then.
 */
using UnityEngine;

[RequireComponent(typeof(CameraInputHandler))]
public class PanningCamera : MonoBehaviour {
       
    private Vector2 worldDown;
    
    public Transform  target;    
    public Collider cameraConstraint;    
    public float rotationAmount = 10;
    public bool inverse;

    private Vector3 far;
    private Vector3 near;    
    private Quaternion startingRotation;
    
    public CameraInputHandler inputCamera {
        get { return GetComponent<CameraInputHandler>(); }
    }
    
    private void Awake() {
        if (cameraConstraint != null) {
            // These are the bounds points nearest distant points ahead and behind, which give the
            // front and back z extents.
            far = cameraConstraint.ClosestPointOnBounds(Vector3.forward*1000);
            near = cameraConstraint.ClosestPointOnBounds(-Vector3.forward*10000);
        }
        startingRotation = transform.rotation;
    }

    private void Start() {
        Constrain();
    }

    private void OnEnable() {
        
        inputCamera.inputAction += HandleCameraInputAction;                        
    }

    private void LateUpdate() {
        Constrain();
    }
        
    private void Constrain() {
        if (cameraConstraint != null) {                        
            RaycastHit hit;
            // Down * -100 raises the ray origin 100 units, so the cast finds the top surface
            // below; on a miss the position is pulled to the nearest bounds point.
            if (cameraConstraint.Raycast(new Ray(transform.position + Vector3.down*-100, Vector3.down), out hit, float.MaxValue)) {
                transform.position = hit.point;
            } else {                
                transform.position = cameraConstraint.ClosestPointOnBounds(transform.position);                
            }
            
            // 0 at far.z and -1 at near.z. With far.z 10, near.z -10 and z 0, this gives -0.5, a
            // tilt of -5 degrees when rotationAmount is 10.
            var percentage = (transform.position.z - far.z)/(far.z - near.z);
            
            Debug.DrawLine(near, far, Color.red);

            // Restoring the start rotation first keeps the tilt from accumulating frame to frame.
            transform.rotation = startingRotation;            
            transform.Rotate(percentage*rotationAmount, 0,0);
        }
    }
           
    private void HandleCameraInputAction(InputElement element, InputElement.InputAction action, IInput input) {
        if (action == InputElement.InputAction.DOWN) {
            worldDown = input.GetPosition();
        } else if (action == InputElement.InputAction.MOVE) {
                        
            // Input x maps to world x and input y to world z, scaled by 0.1, so a 50-unit drag
            // moves 5.
            var move = new Vector3(input.GetPosition().x - worldDown.x, 0, input.GetPosition().y - worldDown.y)*0.1f;

            if (inverse) {
                move = -move;    
            }
                        
            RaycastHit hit;
            // The move is applied only if the ground under the shifted camera position still hits
            // the constraint; it moves target, not this transform.
            if (cameraConstraint == null || cameraConstraint.Raycast(new Ray(transform.position + move+ Vector3.down*-100, Vector3.down), out hit, float.MaxValue))
            {            
                target.position += move;
            }

            // Rebasing makes each MOVE use only the delta since the previous event.
            worldDown = input.GetPosition();
        }
        
        Constrain();
    }

    private void OnDisable() {
        inputCamera.inputAction -= HandleCameraInputAction;
    }

   
}
