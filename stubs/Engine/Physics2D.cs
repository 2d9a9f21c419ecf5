// Stand-in for UnityEngine's 2D colliders and Physics2D: only what a tap needs, a box around the object's position.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override bool Contains(Vector2 point)
        {
            Vector3 centre = transform.position;
            return point.x >= centre.x - size.x / 2f && point.x <= centre.x + size.x / 2f
                && point.y >= centre.y - size.y / 2f && point.y <= centre.y + size.y / 2f;
        }
    }

    public static class Physics2D
    {
        /// The enabled collider on an active object whose box holds the point; the last created if several.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D found = null;
            foreach (Collider2D c in EngineHost.Colliders())
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.Contains(point))
                    found = c;
            return found;
        }
    }
}
