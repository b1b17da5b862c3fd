// Stand-in for the engine's 2D physics query, camera, screen, sprites, resources and gizmos.
// Art is blank: a Sprite is a name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform => collider is null ? null : collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>
        /// With a zero direction, as the game asks: the box collider that holds the point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var box = Engine.Active<BoxCollider2D>().FirstOrDefault(b =>
            {
                var center = b.transform.position;
                return Mathf.Abs(origin.x - center.x) <= b.size.x / 2 && Mathf.Abs(origin.y - center.y) <= b.size.y / 2;
            });
            return new RaycastHit2D { collider = box };
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Active<Camera>().FirstOrDefault();

        public float orthographicSize { get; set; } = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unit = orthographicSize * 2 / Screen.height;
            var center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit,
                center.y + (position.y - Screen.height / 2f) * unit, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var unit = orthographicSize * 2 / Screen.height;
            var center = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - center.x) / unit,
                Screen.height / 2f + (position.y - center.y) / unit, position.z - center.z);
        }
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var asset) ? asset as T : null;

        /// <summary>
        /// The host puts an asset in the resources, as a project's Resources folder would hold it.
        /// </summary>
        public static void Add(string path, Object asset) => assets[path] = asset;
    }

    /// <summary>
    /// Editor drawing: draws nothing in a player.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
