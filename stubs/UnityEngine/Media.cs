// Stand-in for Unity's animation, audio, rendering, text assets and UI: values are kept and can be
// read back, nothing is drawn or heard; what a player would notice is printed by Host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> m_Values = new Dictionary<string, object>();

        internal override void ResetClone() { m_Values = new Dictionary<string, object>(); }

        public void SetTrigger(string name)
        {
            // A trigger stays set from then on, unlike Unity, where a transition that uses the
            // trigger resets it.
            m_Values[name] = true;
            Host.Show(this.name + ": trigger " + name);
        }

        public void SetBool(string name, bool value)
        {
            m_Values[name] = value;
            Host.Show(this.name + ": " + name + " = " + value);
        }

        public void SetFloat(string name, float value) => m_Values[name] = value;

        /// <summary>A bool's value, or whether a trigger was set.</summary>
        public bool GetBool(string name) => m_Values.TryGetValue(name, out object v) && v is bool b && b;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip PlayOneShot played (stand-in only).</summary>
        public AudioClip oneShotClip;

        internal override void ResetClone() { isPlaying = false; oneShotClip = null; }

        public void Play()
        {
            // isPlaying stays true until Stop is called, unlike Unity, where it turns false once a
            // clip that does not loop ends. mute is kept but the line is printed anyway.
            isPlaying = true;
            Host.Show(name + ": plays " + clip?.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Host.Show(name + ": stops " + clip?.name);
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            oneShotClip = clip;
            Host.Show(name + ": plays " + clip?.name);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class MeshRenderer : Component
    {
        Material m_Material;

        public Material material
        {
            get => m_Material;
            set { m_Material = value; Host.Show(name + ": material " + value?.name); }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
