// Engine stand-in: Unity's audio, plain: playing prints one "[audio] <source> <clip> at <time>" line, the sound a user would hear.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// Always 1 second in this stub; in Unity it is the clip's real length.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        string Describe() { return gameObject.name + " " + (clip != null ? clip.name : "(no clip)"); }

        public void Play()
        {
            isPlaying = true;
            Engine.Output("[audio] " + Describe() + " at " + Time.time.ToString("0.000"));
        }

        public void PlayScheduled(double time)
        {
            isPlaying = true;
            Engine.Output("[audio] " + Describe() + " at " + time.ToString("0.000"));
        }

        public void PlayOneShot(AudioClip c)
        {
            Engine.Output("[audio] " + gameObject.name + " " + (c != null ? c.name : "(no clip)") + " at " + Time.time.ToString("0.000"));
        }

        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }

        public void Stop()
        {
            if (isPlaying) Engine.Output("[audio] " + Describe() + " stop at " + Time.time.ToString("0.000"));
            isPlaying = false;
        }

        public void Pause() { isPlaying = false; }
    }
}
