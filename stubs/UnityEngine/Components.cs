// Stand-in for the Unity engine's built-in components and assets: renderers, named placeholder
// sprites, clips and fonts, AudioSource (its state, no sound), Animator (clips with an end
// event), ParticleSystem, TextMesh, Canvas, and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object {
        public Sprite(string name) {
            this.name = name;
        }
    }

    public class AudioClip : Object {
        public AudioClip(string name) {
            this.name = name;
        }
    }

    public class Material : Object {
    }

    public class Font : Object {
        public Material material;
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer {
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class TrailRenderer : Renderer {
        public int positionCount;

        public void Clear() {
            positionCount = 0;
        }
    }

    public class Canvas : Behaviour {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float time;
        public AudioClip lastOneShot;
        bool playing;
        bool paused;

        public bool isPlaying {
            get { return playing && !paused; }
        }

        public void Play() {
            playing = true;
            paused = false;
            time = 0f;
        }

        public void Stop() {
            playing = paused = false;
            time = 0f;
        }

        public void Pause() {
            paused = playing;
        }

        /// <summary>Resumes a paused source where it was (a stopped one from the start).</summary>
        public void PlayScheduled(double when) {
            playing = true;
            paused = false;
        }

        public void PlayOneShot(AudioClip shot, float volumeScale) {
            lastOneShot = shot;
        }

        void Update() {
            if (isPlaying) {
                time += Time.deltaTime;
            }
        }
    }

    /// <summary>A clip of the scene's: its length, and the function its end event calls.</summary>
    public class AnimationClip : Object {
        public float length;
        public string endEvent;
    }

    public class Animator : Behaviour {
        public AnimationClip[] clips;
        AnimationClip current;
        float elapsed;

        public void Play(string stateName, int layer, float normalizedTime) {
            current = Array.Find(clips, clip => clip.name == stateName);
            elapsed = current == null ? 0f : normalizedTime * current.length;
        }

        void Update() {
            if (current != null) {
                elapsed += Time.deltaTime;
                if (elapsed >= current.length) {
                    AnimationClip ended = current;
                    current = null;
                    EngineHost.SendMessage(gameObject, ended.endEvent);
                }
            }
        }
    }

    public class ParticleSystem : Component {
        public bool loop = true;
        public float duration = 1f;
        bool playing;
        float elapsed;

        public bool isStopped {
            get { return !playing; }
        }

        public void Play() {
            playing = true;
            elapsed = 0f;
        }

        public void Stop() {
            playing = false;
        }

        void Update() {
            if (playing && !loop) {
                elapsed += Time.deltaTime;
                playing = elapsed < duration;
            }
        }
    }

    public enum TextAnchor {
        MiddleCenter = 4
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public Type type;

        public RequireComponent(Type type) {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }
}
