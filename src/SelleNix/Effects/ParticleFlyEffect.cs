/*
 * Coins (or any particle) flying from one world position to another: Play makes count copies of the
 * particle template under this object, scattered around the start unless told otherwise, and moves
 * each to the target one after another; a copy is gone once it lands.
 */
using UAnimation;
using UnityEngine;

namespace SelleNix.Effects
{
    public class ParticleFlyEffect : MonoBehaviour
    {
        [SerializeField] private GameObject _particle;
        [SerializeField] private int _count = 8;
        [SerializeField] private float _duration = 0.6f;
        [SerializeField] private float _interval = 0.05f;
        [SerializeField] private float _scatter = 40f;

        public void Play(Vector2 from, Vector2 to, bool scatter = true)
        {
            for (int i = 0; i < _count; i++)
            {
                var p = Instantiate(_particle, transform);
                p.SetActive(true);
                p.transform.position = scatter ? from + Random.insideUnitCircle * _scatter : from;
                Tween.Make(p).MoveTo(to).SetMatrixWorld().Duration(_duration).Delay(i * _interval)
                    .Ease(EaseType.EaseOutQuad).Go(() => Destroy(p));
            }
        }
    }
}
