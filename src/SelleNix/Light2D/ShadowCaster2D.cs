/*
 * Defines an obstacle as a line segment of length _radius along its local x-axis, centred on its
 * origin; LightPoint reads the segment's world endpoints to find where it crosses a light's box.
 * On Reset, through the context menu, or when radius is set, it sizes the box collider to cover
 * the segment with a thickness of 0.5; Reset and the context menu also make the Rigidbody2D
 * static.
 */
using System.Linq;
using UnityEngine;

namespace SelleNix.Light2D
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(BoxCollider2D))]
    public class ShadowCaster2D : MonoBehaviour
    {
        [SerializeField] float _radius;
        public Vector2 fromPoint
        {
            get
            {
                // With a _radius of 4, the segment runs from (-2,0) to (2,0) in local space.
                return new Vector2(-_radius / 2, 0);
            }
        }
        public Vector2 toPoint
        {
            get
            {
                return new Vector2(_radius / 2, 0);
            }
        }
        public Vector2 fromPointInWorld
        {
            get
            {
                return transform.localToWorldMatrix.MultiplyPoint3x4(fromPoint);
            }
        }
        public Vector2 toPointInWorld
        {
            get
            {
                return transform.localToWorldMatrix.MultiplyPoint3x4(toPoint);
            }
        }

        private void OnCollisionStay2D(Collision2D col)
        {

        }

        private void OnCollisionExit2D(Collision2D col)
        {
        }

        private void OnEnable()
        {
        }

        public void Reset()
        {
            ResetPhysicConfig();
        }

        [ContextMenu("ResetPhysicConfig")]
        void ResetPhysicConfig()
        {
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            ResetCollider();
        }

        private void OnDrawGizmos()
        {
            var from = transform.localToWorldMatrix.MultiplyPoint3x4(fromPoint);
            var to = transform.localToWorldMatrix.MultiplyPoint3x4(toPoint);
            var origin = Gizmos.color;
            Gizmos.color = Color.red;
            Gizmos.DrawLine(from, to);
            Gizmos.color = origin;
        }

        /// <summary>
        /// The setter resizes the collider immediately, so physics contacts follow the new length.
        /// </summary>
        public float radius
        {
            set
            {
                _radius = value;
                ResetCollider();
            }
        }
        /// <summary>
        /// Collider width matches the segment length, and its height is fixed at 0.5.
        /// </summary>
        void ResetCollider()
        {
            var collider = GetComponent<BoxCollider2D>();
            if (collider != null)
            {
                collider.size = new Vector2(_radius, 0.5f);
            }

        }
    }
}
