using UnityEngine;

public static class AnimatorExtensions
{
    /// <summary>
    /// Lets one worker script drive animators that lack some stage parameters.
    /// </summary>
    public static bool HasBool(this Animator animator, string name)
    {
        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            if (parameter.type == AnimatorControllerParameterType.Bool && parameter.name == name)
            {
                return true;
            }
        }

        return false;
    }
}
