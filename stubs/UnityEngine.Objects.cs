// Stand-in for the Unity engine, so that the game's scripts run without it: objects, components,
// transforms and prefabs. Nothing is drawn; the engine itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only prefabs are instantiated here: the prefab's function builds a fresh object.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return ((Prefab)original).build();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = (GameObject)Instantiate(original);
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }

        /// <summary>
        /// For the start: every component of type T on an active object.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Active<T>().ToArray();
        }

        /// <summary>
        /// Removes a GameObject and everything under it from the scene, or a component from its
        /// object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if(obj is GameObject go)
            {
                go.transform.SetParent(null);
                go.Remove();
            }
            else if(obj is Component c && c.gameObject != null)
            {
                c.gameObject.components.Remove(c);
                Engine.StopCoroutines(c);
            }
        }
    }

    /// <summary>
    /// Stand-in for a prefab asset, for the start: Instantiate calls build for a fresh object.
    /// </summary>
    public class Prefab : Object
    {
        public Func<GameObject> build;

        public Prefab(string name, Func<GameObject> build)
        {
            this.name = name;
            this.build = build;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public int layer;

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Turning an object off ends the coroutines of every behaviour on it and below it.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if(!value)
            {
                foreach(MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(true))
                {
                    Engine.StopCoroutines(b);
                }
            }
        }

        /// <summary>
        /// The new component gets no message until the next frame; a RectTransform replaces the
        /// object's Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            if(c is Transform t)
            {
                Transform old = transform;
                t.localPosition = old.localPosition;
                t.SetParent(old.parent);
                old.SetParent(null);
                foreach(Transform child in old.children.ToList())
                {
                    child.SetParent(t);
                }
                components[0] = t;
                return c;
            }
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The object itself comes first, then its children depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive) where T : Component
        {
            if(!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach(Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        internal void Remove()
        {
            foreach(Transform child in transform.children.ToList())
            {
                child.gameObject.Remove();
            }
            foreach(Component c in components)
            {
                Engine.StopCoroutines(c);
            }
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    /// <summary>
    /// The world position is the parent's position plus localPosition; rotation and scale are not
    /// composed.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if(parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if(newParent != null)
            {
                newParent.children.Add(this);
            }
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(float x, float y, float z)
        {
            Vector3 e = rotation.eulerAngles;
            rotation = Quaternion.Euler(e.x + x, e.y + y, e.z + z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// Stand-in collider: a sphere of radius around the object's position.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius;
    }
}

namespace UnityEngine.SceneManagement
{
}
