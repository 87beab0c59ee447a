// Stand-in for the Unity engine: plain holders for materials, renderers, text meshes, particles,
// sounds, animators and sprites, written from the game's calls. Nothing is drawn or heard; the host
// reads what they hold.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out Color value) ? value : new Color();
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Plays for its duration after Play, while its object is active.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        private float playingUntil = -1f;

        public int playCount { get; private set; }

        public bool isPlaying { get { return Time.time < playingUntil && gameObject.activeInHierarchy; } }

        public void Play()
        {
            playCount++;
            playingUntil = Time.time + duration;
        }

        public void Stop()
        {
            playingUntil = -1f;
        }
    }

    public class AudioSource : Component
    {
        public bool mute;
        public float pitch = 1f;

        public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// Keeps the triggers it was given, in order, and its bools until its object is switched off.
    /// </summary>
    public class Animator : Component
    {
        public readonly List<string> triggers = new List<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        internal void ResetParameters()
        {
            bools.Clear();
        }
    }
}
