// Stand-in for Unity's built-in components (camera, physics, particles, animator, audio, sprites):
// they keep what they are told, for the host to read. Only the members the game and its host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Orthographic: orthographicSize is half the screen's height in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>Pixels around the screen's centre, onto the plane through the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var offset = new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, 0);
            return transform.position + transform.rotation * offset;
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), transform.rotation * new Vector3(0, 0, 1));
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class CircleCollider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Collision2D(GameObject other) => gameObject = other;
    }

    /// <summary>A 3D collider; raycasts take it as the horizontal plane through its position.</summary>
    public class Collider : Component { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>No state machine consumes it here, so a trigger stays set.</summary>
        public void SetTrigger(string name) => bools[name] = true;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class AudioSource : Behaviour
    {
        public readonly List<string> played = new List<string>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip.name);
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
