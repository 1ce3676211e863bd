// Stand-in for UnityEngine.Physics: scene queries (rays, swept spheres, lines, overlaps) tested
// against the shapes of the enabled colliders on active objects, filtered by layer mask and trigger
// rule, nearest hit first. There is no simulation; gravity is a value that scripts read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray, radius, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Nearest(Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        // Is anything between start and end?
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Linecast(start, end, out _, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 line = end - start;
            return Raycast(new Ray(start, line), out hitInfo, line.magnitude, layerMask, queryTriggerInteraction);
        }

        // Colliders whose shape touches the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in Candidates(layerMask, queryTriggerInteraction))
            {
                if (collider.Overlaps(position, radius))
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        // One hit per collider touched, nearest first.
        private static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero)
            {
                return hits;
            }
            foreach (Collider collider in Candidates(layerMask, queryTriggerInteraction))
            {
                if (collider.Cast(ray, radius, maxDistance, out RaycastHit hit))
                {
                    hits.Add(hit);
                }
            }
            // Sorting makes RaycastAll and SphereCastAll return hits nearest first, an order Unity
            // does not promise for them.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // Enabled colliders on active objects in the mask's layers; triggers unless told to ignore them.
        private static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.IsLive || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                // UseGlobal reports triggers here whatever any setting says; in Unity it follows
                // Physics.queriesHitTriggers, which is true by default.
                if (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                yield return collider;
            }
        }
    }
}
