// Stand-in for Unity's UnityEngine.Animator and its parameter types (the engine is not here; see README).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9,
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    // Plays no animation; only holds the parameters of its controller and their values. A copy made
    // by Instantiate gets the same parameters at their defaults, as a fresh Unity animator would.
    public class Animator : Behaviour
    {
        private Dictionary<string, AnimatorControllerParameterType> parameterTypes =
            new Dictionary<string, AnimatorControllerParameterType>();

        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, int> ints = new Dictionary<string, int>();

        public AnimatorControllerParameter[] parameters => parameterTypes
            .Select(p => new AnimatorControllerParameter { name = p.Key, type = p.Value })
            .ToArray();

        // Stand-in only (Unity takes these from the controller asset): gives the animator a
        // parameter, at its default value. A name it already holds is left as it is.
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            parameterTypes.TryAdd(name, type);
        }

        private bool Holds(string name, AnimatorControllerParameterType type) =>
            name != null && parameterTypes.TryGetValue(name, out var held) && held == type;

        // Like Unity, which only warns, a name the animator does not hold (or holds with another
        // type) is ignored on set and reads as the default.
        public void SetBool(string name, bool value)
        {
            if (Holds(name, AnimatorControllerParameterType.Bool))
            {
                bools[name] = value;
            }
        }

        public void SetFloat(string name, float value)
        {
            if (Holds(name, AnimatorControllerParameterType.Float))
            {
                floats[name] = value;
            }
        }

        public void SetInteger(string name, int value)
        {
            if (Holds(name, AnimatorControllerParameterType.Int))
            {
                ints[name] = value;
            }
        }
    }
}
