using UnityEngine;

public class AnimatorFix : MonoBehaviour
{
    [SerializeField]
    private RingObject Objct;

    [SerializeField]
    private Animator Animator;

    private void OnEnable()
    {
        // Animator parameter Radius is 1 on the external radius and 2 for every other radius type.
        if (Objct.RingRadiusType == RingRadiusType.External)
        {
            Animator.SetInteger("Radius", 1);
        }
        else
        {
            Animator.SetInteger("Radius", 2);
        }
    }
}
