/*
 * Maintains a light's 2D polygon mesh, which starts as this object's box-collider rectangle and
 * has the shadow of each touching ShadowCaster2D carved out of it. Collision callbacks record
 * where each caster's segment crosses the box and set a dirty flag. Update then rebuilds once:
 * RevertVerties resets the outline to the rectangle, GenVertices cuts each caster's shadow wedge
 * out of it in turn, and RebuildMesh(List) writes vertices, UVs and triangles into the
 * MeshFilter's shared mesh. All geometry is worked in this object's local space, with the local
 * origin treated as the light's position.
 */
using Dest.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelleNix.Light2D
{

    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(BoxCollider2D))]
    public class LightPoint : MonoBehaviour
    {
        [SerializeField] LayerMask _lightLayerMask;
        [SerializeField] float _radius;
        [SerializeField] Texture2D _texture;
        [SerializeField] Color _color;

        ShadowCaster2D _activeShadowCaster;

        bool _dirty = true;

        /// <summary>
        /// A contact is recorded only if the caster's segment meets this box from both ends;
        /// otherwise any earlier entry for that caster stays as it was.
        /// </summary>
        private void OnCollisionStay2D(Collision2D col)
        {
            var caster = col.collider.GetComponent<ShadowCaster2D>();
            if (caster == null)
            {
                return;
            }

            BoxCollider2D selfCollider = GetComponent<BoxCollider2D>();

            var fromPoint = caster.fromPointInWorld;
            var toPoint = caster.toPointInWorld;

            // The mask holds only this object's own layer, and the filter below then keeps hits on
            // this box alone.
            int lightLayerMask = LayerMask.GetMask(LayerMask.LayerToName(gameObject.layer));
            float distance = Vector2.Distance(fromPoint, toPoint);

            // LinecastAll returns hits ordered by distance from the start, so the first hit on
            // this box from each end is where the segment meets the box boundary nearest that end.
            RaycastHit2D point1HitInfo = Physics2D.LinecastAll(fromPoint, toPoint, lightLayerMask, 0, distance)
                .Where(arg => arg.collider == selfCollider).FirstOrDefault();

            RaycastHit2D point2HitInfo = Physics2D.LinecastAll(toPoint, fromPoint, lightLayerMask, 0, distance)
                .Where(arg => arg.collider == selfCollider).FirstOrDefault();

            // FirstOrDefault yields a default hit with a null collider when this box was missed,
            // so both directions must hit for the contact to count.
            if (point1HitInfo.collider && point2HitInfo.collider)
            {
                // This is set on every matching stay callback, so the mesh keeps rebuilding while
                // the contact lasts, even if the points have not changed.
                _dirty = true;
                if (_activeShadowCasters.ContainsKey(caster))
                {
                    _activeShadowCasters[caster] = new ContactInfo()
                    {
                        contactPoint1 = point1HitInfo.point,
                        contactPoint2 = point2HitInfo.point

                    };
                    return;
                }
                _activeShadowCasters.Add(caster, new ContactInfo()
                {
                    contactPoint1 = point1HitInfo.point,
                    contactPoint2 = point2HitInfo.point
                });
            }
        }

        /// <summary>
        /// Removing a caster marks the mesh dirty again, so its shadow disappears on the next
        /// Update.
        /// </summary>
        private void OnCollisionExit2D(Collision2D col)
        {
            var caster = col.collider.GetComponent<ShadowCaster2D>();
            if (caster == null)
            {
                return;
            }

            if (_activeShadowCasters.ContainsKey(caster))
            {
                _activeShadowCasters.Remove(caster);
                _dirty = true;
            }
        }

        /// <summary>
        /// Both branches start from the bare rectangle, so shadows are recomputed from scratch on
        /// each rebuild rather than cut into the previous outline; with no casters, the rectangle
        /// is the result.
        /// </summary>
        void RebuildMesh()
        {
            if (_activeShadowCasters.Count == 0)
            {
                RevertVerties();
                RebuildMesh(_vertices);
                return;
            }

            RevertVerties();

            GenVertices();

            RebuildMesh(_vertices);
        }

        /// <summary>
        /// Mesh vertices get z = 0, and the triangles come from Triangulator over the same point
        /// order as the outline.
        /// </summary>
        void RebuildMesh(List<Vector2> vertices)
        {

            var mesh = meshFilter.sharedMesh;
            mesh.Clear();
            var verts = vertices.Select((v) =>
            {
                return (Vector3)v;
            }).ToArray();

            mesh.vertices = verts;

            var collider = GetComponent<BoxCollider2D>();
            var size = collider.size;
            var offset = collider.offset;
            // UVs map the box onto 0..1, because shifting by half the size minus the offset puts
            // the box's lower-left corner at zero. For example, with size (4,2) and offset (1,0),
            // the delta is (1,1): vertex (-1,-1) gives (0,0) and vertex (3,1) gives (1,1).
            var delta = -offset + new Vector2(size.x / 2, size.y / 2);

            var uv = new List<Vector2>();
            foreach (var v in vertices)
            {
                var vertOffset = v + delta;
                Vector2 p = new Vector2();
                p.x = vertOffset.x / size.x;
                p.y = vertOffset.y / size.y;
                uv.Add(p);
            }
            mesh.uv = uv.ToArray();

            Triangulator tr = new Triangulator(vertices.ToArray());

            mesh.triangles = tr.Triangulate();
        }

        /// <summary>
        /// Resets _vertices to the four box corners in local space, in counterclockwise order
        /// (bottom-left, bottom-right, top-right, top-left), so consecutive entries, wrapping at
        /// the end, form the box edges that Raycast and the gizmo walk.
        /// </summary>
        void RevertVerties()
        {
            var collider = GetComponent<BoxCollider2D>();
            var size = collider.size;
            var offset = collider.offset;

            Vector2 p1 = new Vector2(-size.x / 2, -size.y / 2) + offset;
            Vector2 p2 = new Vector2(size.x / 2, -size.y / 2) + offset;
            Vector2 p3 = new Vector2(-size.x / 2, size.y / 2) + offset;
            Vector2 p4 = new Vector2(size.x / 2, size.y / 2) + offset;

            _vertices.Clear();
            _vertices.Add(p1);
            _vertices.Add(p2);
            _vertices.Add(p4);
            _vertices.Add(p3);
        }
        [ContextMenu("test")]
        void test()
        {

            Debug.Log(IsBetween(new Vector2(10.3f, 15f), new Vector2(10.3f, 15f), Vector2.down, new Vector2(-15, 15)));
            Debug.Log(IsBetween(new Vector2(10.3f, -15f), new Vector2(10.3f, -15f), Vector2.up, new Vector2(-15, 15)));
        }
        /// <summary>
        /// Returns the clockwise angle from vectorA to vectorB in degrees: Vector2.Angle is
        /// unsigned up to 180, and a positive cross-product z (B counterclockwise of A) turns it
        /// into 360 minus that. For example, right to up gives 90, which becomes 270, while right
        /// to down stays 90.
        /// </summary>
        static float SignedAngle(Vector2 vectorA, Vector2 vectorB)
        {
            float angle = Vector2.Angle(vectorA, vectorB);

            // angle is now [0, 360)
            if (Vector3.Cross(vectorA, vectorB).z > 0)
            {
                angle = 360 - angle;
            }
            return angle;
        }
        /// <summary>
        /// True when point lies in the narrower of the two sectors at original bounded by dir1 and
        /// dir2, edges included, or when point equals original. Inside the clockwise sweep S from
        /// dir1 to dir2 the two angles sum to S; outside, they sum to S + 360, which folds to 360 -
        /// S. For example, with dir1 right and dir2 down, (1,-1) sums to 90 and gives true, while
        /// up sums to 450, folds to 270 and gives false.
        /// </summary>
        public static bool IsBetween(Vector2 original, Vector2 dir1, Vector2 dir2, Vector2 point)
        {
            Vector2 v = point - original;
            if (v == Vector2.zero)
            {
                return true;
            }
            float angle1 = SignedAngle(dir1, v);
            float angle2 = SignedAngle(v, dir2);

            float angle = angle1 + angle2;
            if (angle > 360)
            {
                angle = 720 - angle;
            }
            return angle <= 180;
        }

        /// <summary>
        /// Applies the sector test at both ray origins, each sector bounded by its own ray and the
        /// direction toward the other origin. True therefore means the point lies in the region
        /// beyond the segment between the origins, swept out by the two rays.
        /// </summary>
        public static bool IsBetween(Ray2 ray1, Ray2 ray2, Vector2 point)
        {
            return IsBetween(ray1.Center, ray1.Direction, ray2.Center - ray1.Center, point) && IsBetween(ray2.Center, ray2.Direction, ray1.Center - ray2.Center, point);
        }

        /// <summary>
        /// Checks the outline edges in vertex order and returns the first edge the ray intersects,
        /// not necessarily the nearest, with the hit point and the index of that edge's start
        /// vertex; it returns null if no edge is hit.
        /// </summary>
        RayCastInfo Raycast(Ray2 ray)
        {
            RayCastInfo raycastInfo = new RayCastInfo();
            raycastInfo.ray = ray;
            for (int i = 0; i < _vertices.Count; i++)
            {
                var pos1 = _vertices[i];
                var pos2 = _vertices[(i + 1) % _vertices.Count];
                Segment2 segment2 = new Segment2(ref pos1, ref pos2);
                if (Dest.Math.Intersection.FindRay2Segment2(ref ray, ref segment2, out Ray2Segment2Intr intr))
                {
                    raycastInfo.point = intr.Point0;
                    raycastInfo.segmentIndex = i;
                    return raycastInfo;
                }
            }

            return null;
        }
        Transform _pivot;
        /// <summary>
        /// Lazily creates a child object with zero local position and unit scale, whose
        /// world-to-local matrix GenVertices uses to bring contact points into this object's space.
        /// </summary>
        Transform pivot
        {
            get
            {

                if (_pivot == null)
                {
                    _pivot = new GameObject("Pivot").transform;
                    _pivot.transform.SetParent(transform, false);
                    _pivot.transform.localScale = Vector3.one;
                    _pivot.transform.localPosition = Vector3.zero;
                }

                return _pivot;
            }
        }
        /// <summary>
        /// Cuts each caster's shadow out of the current _vertices and stores the result, so later
        /// casters are applied to the outline already cut by earlier ones.
        /// </summary>
        void GenVertices()
        {
            foreach (var kv in _activeShadowCasters)
            {
                Vector2 rawSelectedWorldPoint1 = kv.Value.contactPoint1;
                Vector2 rawSelectedWorldPoint2 = kv.Value.contactPoint2;
                BoxCollider2D selfCollider = GetComponent<BoxCollider2D>();

                //計算夾角射線
                Vector3 selectedLocalPoint1 = pivot.transform.worldToLocalMatrix.MultiplyPoint3x4(rawSelectedWorldPoint1);
                Vector3 selectedLocalPoint2 = pivot.transform.worldToLocalMatrix.MultiplyPoint3x4(rawSelectedWorldPoint2);
                Vector2 center = Vector2.zero;
                // The rays start at the contact points and point away from the local origin, so
                // together with the segment between those points they bound the shadow.
                var ray1 = new Ray2(selectedLocalPoint1, (Vector2)(selectedLocalPoint1) - center);
                var ray2 = new Ray2(selectedLocalPoint2, (Vector2)(selectedLocalPoint2) - center);

                var rays = new List<RayCastInfo>();
                rays.Add(Raycast(ray1));
                rays.Add(Raycast(ray2));
                // If either ray misses the outline, the method returns, leaving _vertices as it
                // stands and skipping any remaining casters.
                if (rays[0] == null || rays[1] == null)
                {
                    Debug.LogWarningFormat("Hit info error,{0},{1}", rays[0], rays[1]);
                    return;
                }
                // Sorting by edge index puts the two rays in the order the outline is walked.
                rays.Sort((x, y) => { return x.segmentIndex - y.segmentIndex; });

                var verties = new List<Vector2>();
                int index = 0;
                // firstInsideIndex becomes the first vertex outside the shadow region, and the
                // walk below starts there so that it begins on a kept vertex.
                int firstInsideIndex = -1;
                //找到第一個在視角內的頂點
                for (; index < _vertices.Count; index++)
                {

                    var point = _vertices[index];
                    if (!IsBetween(ray1, ray2, point))
                    {
                        if (firstInsideIndex >= 0)
                        {
                            continue;
                        }
                        firstInsideIndex = index;
                        break;
                    }
                }

                // Walks the whole outline once from that vertex, keeping each vertex outside the
                // shadow. When the current vertex starts an edge hit by a ray, it inserts that
                // ray's outline hit and contact point, then the other ray's contact point and hit,
                // and clears rays so this splice happens once.
                for (int p = firstInsideIndex; p < firstInsideIndex + _vertices.Count; p++)
                {
                    index = p % _vertices.Count;
                    var point = _vertices[index];
                    if (!IsBetween(ray1, ray2, point))
                    {
                        verties.Add(point);
                    }
                    for (int i = 0; i < rays.Count; i++)
                    {

                        if (rays[i].segmentIndex == index)
                        {
                            // pointA is the ray met first on the walk, and pointB is the other
                            // one, reached by wrapping the two-entry list.
                            var pointA = rays[i];
                            var pointB = rays[(i + 1) % rays.Count];
                            // When both rays hit the same edge, the hit nearer that edge's start
                            // vertex must come first to keep the outline in order.
                            if (pointA.segmentIndex == pointB.segmentIndex)
                            {
                                //看看那個點比較近
                                if (Vector2.Distance(pointA.point, point) > Vector2.Distance(pointB.point, point))
                                {
                                    var temp = pointA;
                                    pointA = pointB;
                                    pointB = temp;
                                }
                            }

                            verties.Add(pointA.point);
                            // A hit that equals its ray origin is added only once, so the outline
                            // gets no duplicate consecutive vertex.
                            if (pointA.ray.Center != pointA.point)
                            {
                                verties.Add(pointA.ray.Center);
                            }
                            verties.Add(pointB.ray.Center);

                            if (pointB.point != pointB.ray.Center)
                            {
                                verties.Add(pointB.point);
                            }

                            index = pointB.segmentIndex;
                            rays.Clear();
                            break;
                        }
                    }
                }
                // Shadowed vertices were never added, so the wedge between the rays is replaced by
                // a path along the caster's segment.
                _vertices = verties;
            }
        }

        /// <summary>
        /// Gives the negated collider offset, which OnDrawGizmos converts to world space as the
        /// start of the red contact lines.
        /// </summary>
        Vector2 center
        {
            get
            {
                return -GetComponent<BoxCollider2D>().offset;
            }
        }
        /// <summary>
        /// Holds the current light outline in local space, in polygon order; it is reset to the
        /// rectangle on every rebuild.
        /// </summary>
        List<Vector2> _vertices = new List<Vector2>();
        /// <summary>
        /// Keyed by caster, so repeated contacts overwrite rather than duplicate; each value holds
        /// the two world-space points where that caster's segment meets this box.
        /// </summary>
        Dictionary<ShadowCaster2D, ContactInfo> _activeShadowCasters = new Dictionary<ShadowCaster2D, ContactInfo>();
        /// <summary>
        /// Draws the outline by joining each vertex to the next in world space, wrapping the last
        /// back to the first.
        /// </summary>
        private void OnDrawGizmos()
        {
            var localToWorld = transform.localToWorldMatrix;
            int index = 0;
            foreach (var position in _vertices)
            {
                var v1 = localToWorld.MultiplyPoint3x4(position);
                var v2 = _vertices[(index + 1) % _vertices.Count];
                v2 = localToWorld.MultiplyPoint3x4(v2);
                Gizmos.DrawLine(v1, v2);
                index++;
            }

            if (_activeShadowCaster != null)
            {
                Gizmos.color = Color.red;
                var center = this.center;
                center = localToWorld.MultiplyPoint3x4(center);
                foreach (var item in _activeShadowCasters)
                {
                    Gizmos.DrawLine(center, item.Value.contactPoint1);
                    Gizmos.DrawLine(center, item.Value.contactPoint2);
                }

                Gizmos.color = Color.white;
            }
        }

        private void OnEnable()
        {

            EnsureMeshRenderer();
        }

        /// <summary>
        /// Holds the world-space boundary points found by OnCollisionStay2D, one reached from each
        /// end of the caster's segment.
        /// </summary>
        class ContactInfo
        {
            public Vector2 contactPoint1;
            public Vector2 contactPoint2;
        }
        /// <summary>
        /// Holds the result of Raycast: the outline hit point, the ray that produced it, and the
        /// start-vertex index of the edge that was hit.
        /// </summary>
        class RayCastInfo
        {
            public Vector2 point;
            public Ray2 ray;
            public int segmentIndex;
        }

        private void Reset()
        {
        }

        /// <summary>
        /// Adds a MeshRenderer with a new Sprites/Default material and a property block carrying
        /// _texture and _color, but only when none exists; _block is created only on that path and
        /// is reused by the color setter.
        /// </summary>
        MeshRenderer EnsureMeshRenderer()
        {
            if (gameObject.GetComponent<MeshRenderer>() == null)
            {
                var meshRenderer = gameObject.AddComponent<MeshRenderer>();
                meshRenderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));

                _block = new MaterialPropertyBlock();
                _block.SetTexture("_MainTex", _texture);
                _block.SetColor("_Color", _color);
                meshRenderer.SetPropertyBlock(_block);

            }

            return GetComponent<MeshRenderer>();
        }

        MaterialPropertyBlock _block;
        MeshFilter _meshFilter;
        public Color color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                // Writes the colour through the property block, so the renderer picks it up
                // without changing the material.
                _block.SetColor("_Color", _color);
                EnsureMeshRenderer().SetPropertyBlock(_block);
            }
        }

        /// <summary>
        /// Finds or adds the MeshFilter; a fresh Mesh is assigned only when the filter is added
        /// here, and RebuildMesh draws into its sharedMesh.
        /// </summary>
        MeshFilter meshFilter
        {
            get
            {
                if (_meshFilter == null)
                {
                    _meshFilter = GetComponent<MeshFilter>();
                    if (_meshFilter == null)
                    {
                        _meshFilter = gameObject.AddComponent<MeshFilter>();
                        _meshFilter.sharedMesh = new Mesh();
                    }
                }

                return _meshFilter;
            }
        }

        /// <summary>
        /// Rebuilds at most once per frame, however many collision callbacks set the flag; because
        /// _dirty starts true, the first Update builds the plain rectangle.
        /// </summary>
        private void Update()
        {
            if (_dirty)
            {
                _dirty = false;
                this.RebuildMesh();
            }
        }
    }
}
