// Stand-in for the Unity engine's animation, rendering and audio (UnityEngine). There is no screen
// and no speaker: renderers only hold what they would draw, and AudioSource.Play prints the sound.
// An Animator plays clips that the host gives it: each clip is a list of events at times, and each
// event calls a method by name on the animator's object, as the engine's animation events do.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public readonly List<(float time, string method)> events;

        public AnimationClip(string name, params (float time, string method)[] events)
        {
            this.name = name;
            this.events = events.ToList();
        }
    }

    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        /// <summary>Starts whenever the object is enabled.</summary>
        public string defaultClip;
        public float speed = 1f;
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float clipTime;
        [NonSerialized] bool wasOn;
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { Play(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

        /// <summary>A name with no clip does nothing.</summary>
        public void Play(string stateName)
        {
            AnimationClip clip = clips.Find(c => c.name == stateName);
            if (clip != null)
            {
                playing = clip;
                clipTime = 0f;
            }
        }

        internal void Step()
        {
            bool on = isActiveAndEnabled;
            if (on && !wasOn && defaultClip != null)
                Play(defaultClip);
            wasOn = on;
            if (!on || playing == null)
                return;
            AnimationClip clip = playing;
            float from = clipTime;
            clipTime += Time.deltaTime * speed;
            foreach (var e in clip.events)
                if (e.time >= from && e.time < clipTime)
                    Engine.Send(gameObject, e.method);
            if (playing == clip && clip.events.All(e => e.time < clipTime))
                playing = null;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public void SetColor(string propertyName, Color value) { color = value; }
    }

    public class MeshRenderer : Renderer
    {
        public Material sharedMaterial = new Material();
        [NonSerialized] bool ownMaterial;

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                    sharedMaterial = new Material { name = sharedMaterial.name, color = sharedMaterial.color };
                ownMaterial = true;
                return sharedMaterial;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public void Play() { Console.WriteLine("sound: " + clip.name); }
    }
}
