/*
 * Spins its object around the Z axis at rotation degrees per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float rotation = 1f;

    private void Update()
    {
        transform.Rotate(new Vector3(0, 0, rotation * Time.deltaTime));
    }
}
