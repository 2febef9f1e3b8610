// Stand-in for the Unity engine: renderers, placeholder art, Animator (records states, no clips), Camera and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Placeholder sprite; only its name is known.</summary>
    public class Sprite : Object { }

    /// <summary>Placeholder animation clip.</summary>
    public class AnimationClip : Object { }

    /// <summary>Placeholder animator controller.</summary>
    public class RuntimeAnimatorController : Object { }

    /// <summary>Controller whose clips are replaced by name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public AnimationClip this[string name] { get => clips.TryGetValue(name, out AnimationClip c) ? c : null; set => clips[name] = value; }
    }

    /// <summary>Renderer; draws nothing.</summary>
    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5, startWidth = 1, endWidth = 1;
    }

    /// <summary>Records the last state played and the parameters set; plays no clips.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] public string currentState;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { currentState = stateName; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    /// <summary>Orthographic camera looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in AllComponents<Camera>())
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    /// <summary>The host's screen: 1280 x 720.</summary>
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
