/*
 * Each LateUpdate, places the object at its starting local position plus the offset from
 * transform.CenterX().
 */
using UnityEngine;

public class Align : MonoBehaviour
{
    public enum Position
    {
        Left,
        Center,
    }

    public Position position;

    Vector3 start;

    void Awake()
    {
        start = transform.localPosition;
    }

    void LateUpdate()
    {
        transform.localPosition = start + transform.CenterX();
    }
}
