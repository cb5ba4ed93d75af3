using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the editor would do when a scene or prefab is made: objects, children, placeholder art.
    /// Scene roots are built inactive and woken together once the scene is complete, so every Awake
    /// sees its inspector fields set and the references between objects made, in creation order.
    /// </summary>
    static class Build
    {
        static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>The roots the host built for the loaded scene (destroyed ones read as null).</summary>
        public static IEnumerable<GameObject> SceneRoots
        {
            get { return roots; }
        }

        public static GameObject Root(string name)
        {
            GameObject g = new GameObject(name);
            g.SetActive(false);
            roots.Add(g);
            return g;
        }

        public static void Clear()
        {
            roots.Clear();
        }

        public static void ActivateAll()
        {
            foreach (GameObject g in roots)
            {
                g.SetActive(true);
            }
        }

        /// <summary>A GameObject outside the running scene, for Instantiate.</summary>
        public static GameObject Prefab(string name, string layer = "Default", string tag = "Untagged")
        {
            GameObject g = Engine.CreatePrefab(name);
            g.layer = LayerMask.NameToLayer(layer);
            g.tag = tag;
            return g;
        }

        /// <summary>Parented before any component is added, so it shares the parent's Awake.</summary>
        public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
        {
            GameObject g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            g.transform.localPosition = localPosition;
            return g;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        public static T[] Children<T>(GameObject parent, string name, int count) where T : Component
        {
            T[] all = new T[count];
            for (int i = 0; i < count; i++)
            {
                all[i] = Child<T>(parent, name + i);
            }
            return all;
        }

        /// <summary>A blank placeholder image: opaque white, so that a tint shows as it is.</summary>
        public static Texture2D Texture(int size)
        {
            Texture2D texture = new Texture2D(size, size);
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    texture.SetPixel(x, y, Color.white);
                }
            }
            texture.Apply();
            return texture;
        }

        public static Texture2D[] Textures(int count, int size)
        {
            Texture2D[] all = new Texture2D[count];
            for (int i = 0; i < count; i++)
            {
                all[i] = Texture(size);
            }
            return all;
        }

        public static Sprite Sprite(int size)
        {
            return UnityEngine.Sprite.Create(Texture(size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        }

        public static AudioClip Clip(string name)
        {
            return AudioClip.Create(name, 22050, 1, 44100, false);
        }

        public static Material Material(string name)
        {
            return new Material(Shader.Find("Standard")) { name = name };
        }

        /// <summary>A MeshFilter with a blank mesh of the given size standing on the origin, and its
        /// renderer.</summary>
        public static MeshRenderer Mesh(GameObject g, Vector3 size, string material)
        {
            Mesh mesh = new Mesh { name = g.name };
            mesh.bounds = new Bounds(new Vector3(0, size.y / 2, 0), size);
            g.AddComponent<MeshFilter>().sharedMesh = mesh;
            return Renderer(g, material);
        }

        public static MeshRenderer Renderer(GameObject g, string material)
        {
            MeshRenderer renderer = g.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Material(material);
            return renderer;
        }

        public static SphereCollider Sphere(GameObject g, float radius, bool trigger)
        {
            SphereCollider c = g.AddComponent<SphereCollider>();
            c.radius = radius;
            c.isTrigger = trigger;
            return c;
        }

        public static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
        {
            BoxCollider c = g.AddComponent<BoxCollider>();
            c.center = center;
            c.size = size;
            return c;
        }

        public static ParticleSystem Particles(string name, float duration, bool loop)
        {
            ParticleSystem p = Prefab(name).AddComponent<ParticleSystem>();
            p.duration = duration;
            p.loop = loop;
            return p;
        }
    }
}
