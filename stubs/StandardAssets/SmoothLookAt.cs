// Stand-in for the engine's standard camera script that looks at a target: it turns the camera toward
// the target, damped, and does nothing while the target is gone.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
    public Transform target;
    public float damping = 6;

    public void LateUpdate()
    {
        if (!target) return;
        Vector3 toTarget = target.position - transform.position;
        if (toTarget.sqrMagnitude < 1e-6f) return;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(toTarget), damping * Time.deltaTime);
    }
}
