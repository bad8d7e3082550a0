// Stand-in for the engine's standard camera script that follows a target: it keeps the camera behind
// and above the target, damped.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10;
    public float height = 5;
    public float damping = 3;

    public void LateUpdate()
    {
        if (!target) return;
        float t = Mathf.Clamp01(damping * Time.deltaTime);
        float yaw = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y, t);
        Vector3 position = target.position + Quaternion.Euler(0, yaw, 0) * Vector3.back * distance;
        position.y = Mathf.Lerp(transform.position.y, target.position.y + height, t);
        transform.position = position;
    }
}
