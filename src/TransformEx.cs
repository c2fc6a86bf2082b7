/*
 * Adds a chainable Clear extension that destroys every child object of a transform.
 */
using UnityEngine;

public static class TransformEx {
  public static Transform Clear(this Transform transform) {
    foreach (Transform t in transform) {
      Object.Destroy(t.gameObject);
    }
    return transform;
  }
}
