/*
 * Keeps a particle trail aligned with the player by copying the player's local scale, position and
 * rotation, then placing the trail at the given sprite position in that space. The copied values
 * are local, so they line up only when both objects share a parent space.
 */
using UnityEngine;

public class PlayerTrailHolder : MonoBehaviour
{
    public ParticleSystem PlayerTrail;

    public void UpdatePosition(Transform playerTransform, Vector3 spritePosition)
    {
        transform.localScale = playerTransform.localScale;
        transform.localPosition = playerTransform.localPosition;
        transform.localRotation = playerTransform.localRotation;

        PlayerTrail.transform.localPosition = spritePosition;
    }
}
