using UnityEngine;

/// <summary>
/// Shakes the camera around its resting position, settling back within shakeTime seconds.
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController inst;

    public float shakeTime = 0.5f;

    protected Vector3 restPosition;
    protected float shakeStrength = 0f;
    protected float shakeEnd = 0f;

    protected void Awake()
    {
        inst = this;
        restPosition = transform.position;
    }

    public void Shake(float strength)
    {
        shakeStrength = strength;
        shakeEnd = Time.time + shakeTime;
    }

    protected void Update()
    {
        // The offset shrinks to nothing as the shake runs out.
        float strength = shakeStrength * (shakeEnd - Time.time) / shakeTime;
        if (strength > 0f)
        {
            transform.position = restPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
        }
        else
        {
            transform.position = restPosition;
        }
    }
}
