// Stand-in for the game engine's animation, audio, effects, camera and asset types (UnityEngine Animator,
// AudioSource, AudioClip, AudioListener, ParticleSystem, MeshRenderer, Camera, Screen, Sprite). State only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, List<(float delay, string method, object[] args)>> events = new Dictionary<int, List<(float, string, object[])>>();

        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
        }

        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            parameters[id] = true;
            if (!events.TryGetValue(id, out var list)) return;
            foreach (var e in list)
                Engine.After(e.delay, () =>
                {
                    if (!enabled || !gameObject.activeInHierarchy) return;
                    foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, e.method, e.args);
                });
        }

        /// <summary>What an animation clip's event does: the trigger calls a method on the object after a delay.</summary>
        public void BindEvent(string trigger, float delay, string method, params object[] args)
        {
            int id = StringToHash(trigger);
            if (!events.ContainsKey(id)) events[id] = new List<(float, string, object[])>();
            events[id].Add((delay, method, args));
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// This stub plays nothing and leaves isPlaying unchanged, unlike Unity, which plays the
        /// clip once on top of whatever is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class MeshRenderer : Behaviour { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 in this stub, whereas Unity reports the real
        /// window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// Projects as if the vertical field of view were 90 degrees, since this camera has no
        /// fieldOfView, while Unity uses the camera's own projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Max(local.z, 0.01f);
            return new Vector3(Screen.width / 2f + local.x / z * Screen.height / 2f, Screen.height / 2f + local.y / z * Screen.height / 2f, local.z);
        }
    }
}
