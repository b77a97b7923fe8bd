// Stand-in for the Unity engine's rendering, physics, audio, animation, particles and downloads
// (Unity is not rebuilt): plain data where the engine would render or simulate; what a device would
// do prints one line; WWW makes a real HTTP GET.
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect pixelRect;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture.name, texture = texture };
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("Play sound: " + clip?.name + " at volume " + AudioListener.volume);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
            Console.WriteLine("Animator " + gameObject.name + ": " + name + " = " + value);
        }
    }

    // Alive for its duration after Play, or after it is enabled (it plays on awake).
    public class ParticleSystem : Component
    {
        public float duration = 1;
        float end;

        void OnEnable()
        {
            Play(false);
        }

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public bool IsAlive(bool withChildren)
        {
            return Systems(withChildren).Any(p => Time.time < p.end);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.end = Time.time + p.duration;
            }
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.end = Time.time;
            }
        }

        public void Clear(bool withChildren)
        {
            Stop(withChildren);
        }
    }

    // The download is done when the object is made, so a yield on it resumes on the next frame.
    public class WWW
    {
        public string text;
        public string error;
        public Texture2D texture;

        public WWW(string url)
        {
            texture = new Texture2D { name = url };
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                byte[] bytes = client.GetByteArrayAsync(url).Result;
                text = Encoding.UTF8.GetString(bytes);
                // A PNG gives its size in the header: width and height, big-endian, from byte 16.
                if (bytes.Length >= 24 && Encoding.ASCII.GetString(bytes, 1, 3) == "PNG")
                {
                    texture.width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
                    texture.height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
        }
    }
}
