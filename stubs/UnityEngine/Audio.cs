// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine not available here): no sound is made.
namespace UnityEngine
{
    // A named placeholder: new AudioClip("name"); length in seconds (settable here).
    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        internal bool playing;
        internal double startTime;
        public AudioClip lastOneShot;

        public bool isPlaying
        {
            get { return playing && (loop || clip == null || Time.scaledTime - startTime < clip.length); }
        }
        public void Play() { playing = clip != null; startTime = Time.scaledTime; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
