/*
 * Each physics step, moves this object a fraction of the way toward target's position plus offset.
 * The fraction is smoothFactor times the fixed step, so 5 with a 0.02 s step closes 10% of the
 * gap.
 */
using UnityEngine;

public class CamaraFollow : MonoBehaviour
{

    public Transform target;

    public Vector3 offset;
    [Range(1, 10)]
    public float smoothFactor;

    public void FixedUpdate() {
        Follow();
    }

    private void Follow() {
        Vector3 targetPos = target.position + offset;
        Vector3 smoothedPos = Vector3.Lerp(transform.position, targetPos, smoothFactor * Time.fixedDeltaTime);
        transform.position = smoothedPos;
    }
}
