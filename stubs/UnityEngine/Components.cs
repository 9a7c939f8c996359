// Stand-in for the engine's built-in components (renderers, animator, colliders, camera, canvas, audio) and attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; } = new Sprite();

        public override Bounds bounds => new Bounds(transform.position, new Vector3(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y), 0));
    }

    public class Animator : Behaviour
    {
        public List<string> Triggers = new List<string>();
        public string CurrentState;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => Triggers.Add(name);
        public void Play(string stateName) => CurrentState = stateName;
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, new Vector3(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y), 0));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => new Bounds(transform.position, new Vector3(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y), 0));
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Camera : Behaviour
    {
        Matrix4x4? _projection;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;

        public static Camera main => Engine.comps.OfType<Camera>().FirstOrDefault(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy);

        public Matrix4x4 projectionMatrix
        {
            get => _projection ?? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            set => _projection = value;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var view = position - transform.position;
            view.z = -view.z;
            var ndc = projectionMatrix.MultiplyPoint(view);
            return new Vector3((ndc.x + 1) / 2, (ndc.y + 1) / 2, position.z - transform.position.z);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }

        public void Play()
        {
        }
    }
}
