/*
 * A light that attaches itself to a layer 8 object entering its trigger, and is knocked loose to a
 * nearby random spot when the player is hit.
 */
using UnityEngine;

public class LightBehaviour : MonoBehaviour
{
    [SerializeField] private Transform upBound;
    [SerializeField] private Transform downBound;
    [SerializeField] private Transform leftBound;
    [SerializeField] private Transform rightBound;

    public void OnPlayerHitByBear()
    {
        // Only an attached light is dropped. It lands within 10 units of its old x and z, clipped
        // to the bounds; for example, x 5 with bounds -20 and 8 gives a range of -5 to 8.
        if (transform.parent != null) {
            transform.parent = null;
            Vector3 initPos = transform.position;
            Vector3 endPos = new Vector3(
                Random.Range(Mathf.Max(leftBound.position.x, initPos.x - 10), Mathf.Min(rightBound.position.x, initPos.x + 10)),
                0,
                Random.Range(Mathf.Max(downBound.position.z, initPos.z - 10), Mathf.Min(upBound.position.z, initPos.z + 10))
            );

            endPos.y = 10000;
            // Casting down from y 10000 finds the ground, and the light is placed 0.5 above the
            // hit, or at y 0 if nothing is hit.
            if (Physics.Raycast(endPos, Vector3.down, out RaycastHit hit, Mathf.Infinity, 512)) {
                endPos.y = hit.point.y + 0.5f;
            } else {
                endPos.y = 0;
            }

            transform.position = endPos;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (transform.parent != null || other.gameObject.layer != 8) {
            return;
        }
        transform.parent = other.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }
}
