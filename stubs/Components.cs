// Stand-in for the Unity engine, not the engine itself: audio, sprites and the UI components, as
// far as the scripts in src/ call them. Clips and sprites are blank placeholders: no sound, no image.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; init; }
    }

    /// <summary>
    /// Plays no sound: it only keeps the play position that the engine would.
    /// </summary>
    public class AudioSource : Component
    {
        float level = 1;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public float volume
        {
            get => level;
            set => level = Mathf.Max(0, Mathf.Min(1, value));
        }

        public void Play()
        {
            time = 0;
            isPlaying = true;
        }

        public void Stop()
        {
            time = 0;
            isPlaying = false;
        }

        /// <summary>
        /// At the clip's end a looping source starts over; any other stops, and its time goes back to 0.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;
            time += deltaTime * pitch;
            if (time < clip.length)
                return;
            if (loop)
                time %= clip.length;
            else
                Stop();
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color { get; set; }
    }

    public class Outline : Component
    {
        public Color effectColor { get; set; }
    }
}
