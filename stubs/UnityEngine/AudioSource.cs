// Stand-in for Unity's AudioSource: a sound "played" is recorded so the text screen can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new List<string>();

        public void PlayOneShot(string clipName)
        {
            Played.Add(clipName);
        }
    }
}
