// Stand-in for the game engine's camera, renderers, audio and 2D trigger physics. A plain
// replacement for this project's scripts with only the members they call: nothing is drawn or
// heard; the state the scripts set is kept so the host can print what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera that looks down the z axis without rotation.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
        public static Camera main
        {
            get
            {
                return EngineLoop.roots.SelectMany(go => go.GetComponentsInChildren<Camera>())
                    .FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
            }
        }

        private Vector2 ViewSize()
        {
            float h = orthographicSize * 2f;
            return new Vector2(h * Screen.width / Screen.height, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector2 view = ViewSize();
            return new Vector3((p.x - c.x) / view.x * Screen.width + Screen.width / 2f,
                (p.y - c.y) / view.y * Screen.height + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector2 view = ViewSize();
            return new Vector3((p.x - Screen.width / 2f) / Screen.width * view.x + c.x,
                (p.y - Screen.height / 2f) / Screen.height * view.y + c.y, p.z + c.z);
        }
    }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        private Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] positions) { this.positions = (Vector3[])positions.Clone(); }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>There is no sound device: the clip is named on the log instead.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Debug.Log("sound: " + (clip == null ? "(none)" : clip.name) + " at " + volumeScale);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector3 Center() { return transform.TransformPoint(offset); }
        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    /// <summary>
    /// Trigger contacts between circle colliders, checked once a frame: a pair that starts to
    /// overlap gets OnTriggerEnter2D, one that still does OnTriggerStay2D, and one that stops, or
    /// whose collider is gone, OnTriggerExit2D. At least one collider of a pair is a trigger.
    /// </summary>
    public static class Physics2D
    {
        internal static readonly Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)> contacts
            = new Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)>();

        internal static void Simulate()
        {
            List<CircleCollider2D> all = EngineLoop.roots.SelectMany(go => go.GetComponentsInChildren<CircleCollider2D>())
                .Where(c => c.enabled).ToList();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    float reach = a.WorldRadius() + b.WorldRadius();
                    Vector3 d = a.Center() - b.Center();
                    if (d.x * d.x + d.y * d.y >= reach * reach) continue;
                    (int, int) key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    bool stay = contacts.ContainsKey(key);
                    contacts[key] = (a, b);
                    Notify(a, b, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                }
            }
            foreach ((int, int) key in contacts.Keys.Where(k => !now.Contains(k)).ToList())
            {
                (CircleCollider2D a, CircleCollider2D b) = contacts[key];
                contacts.Remove(key);
                Notify(a, b, "OnTriggerExit2D");
            }
        }

        private static void Notify(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour mb in a.gameObject.activeInHierarchy && !a.destroyed ? a.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
                EngineLoop.Send(mb, message, b);
            foreach (MonoBehaviour mb in b.gameObject.activeInHierarchy && !b.destroyed ? b.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
                EngineLoop.Send(mb, message, a);
        }
    }
}
