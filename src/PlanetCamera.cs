/*
 * Moves a camera along the line between the minX and maxX markers in response to pointer drags:
 * input from the attached CameraInputHandler adjusts xDistance, and Constrain, run on each drag
 * event and on every LateUpdate, turns that fraction into a target position and a look direction.
 * ExecuteInEditMode makes LateUpdate and the gizmos run in the editor too, so the four marker
 * transforms and target must be assigned there as well.
 */
using UnityEngine;

[RequireComponent(typeof(CameraInputHandler))]
[ExecuteInEditMode]
public class PlanetCamera : MonoBehaviour
{
    Vector2 worldDown;
    public Transform target;
    public CameraInputHandler inputCamera
    {
        get
        {
            return GetComponent<CameraInputHandler>();
        }
    }
    public Transform minX;
    public Transform maxX;
    public Transform minY;
    public Transform maxY;
    public float xDistance = 0.5f;
    public float yDistance = 0.5f;

    void Start()
    {
    }

    void OnEnable()
    {
        inputCamera.inputAction += HandleCameraInputAction;
    }

    void LateUpdate()
    {
        Constrain();
    }

    void Constrain()
    {
        // xDistance is a 0..1 fraction: 0 puts the point at minX, 1 puts it at maxX, and 0.5 puts
        // it halfway between.
        xDistance = Mathf.Clamp01(xDistance);
        yDistance = 0.0f;
        Vector3 x = minX.position + (maxX.position - minX.position) * xDistance;
        Vector3 y = minY.position + (maxY.position - minY.position) * xDistance;
        Debug.DrawLine(x, y);
        target.position = x + (y - x) * yDistance;
        transform.LookAt(y);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(minX.position, 1.0f);
        Gizmos.DrawWireSphere(maxX.position, 1.0f);
        Gizmos.DrawWireSphere(minY.position, 1.0f);
        Gizmos.DrawWireSphere(maxY.position, 1.0f);
        Debug.DrawLine(minX.position,maxX.position,Color.green);
        Debug.DrawLine(minY.position, maxY.position, Color.red);
    }

    void HandleCameraInputAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action == InputElement.InputAction.DOWN)
        {
            worldDown = input.GetPosition();
        }
        else if (action == InputElement.InputAction.MOVE)
        {
            // The drag delta is scaled by 0.1 here and by 0.02 below; a 50-unit drag to the right
            // gives motion.x 5 and lowers xDistance by 0.1.
            Vector3 motion = new Vector3(input.GetPosition().x - worldDown.x, 0.0f,  input.GetPosition().y - worldDown.y) * 0.1f;
            xDistance -= motion.x * 0.02f;
            yDistance -= motion.z * 0.02f;
            worldDown = input.GetPosition();
        }
        Constrain();
    }

    void OnDisable()
    {
        inputCamera.inputAction -= HandleCameraInputAction;
    }
}
