// Stand-in for the Unity engine's UI image, audio mixer and scene modules (UnityEngine.UI,
// UnityEngine.Audio, UnityEngine.SceneManagement): they keep the state the scripts give them.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot snapshot;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            audioMixer.snapshot = this;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts name this namespace and call nothing in it.
    public static class SceneManager
    {
    }
}
