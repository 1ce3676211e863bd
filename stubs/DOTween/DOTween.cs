// Stand-in for DG.Tweening.DOTween: makes sequences and plays every live tween in the Update of a hidden
// object ("[DOTween]", made when there is none), by Time.deltaTime, until it ends or is killed; a tween
// whose target was destroyed is killed.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private sealed class Player : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween tween in tweens.ToArray())
                {
                    if (!tweens.Contains(tween))
                        continue;
                    if ((tween.target is Object unityObject && unityObject == null) || !tween.Advance(Time.deltaTime))
                        tweens.Remove(tween);
                }
            }

            // A new world starts with no tween.
            private void OnDestroy() => tweens.Clear();
        }

        private static readonly List<Tween> tweens = new List<Tween>();
        private static Player player;

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T tween) where T : Tween
        {
            if (player == null)
            {
                player = new GameObject("[DOTween]").AddComponent<Player>();
                Object.DontDestroyOnLoad(player.gameObject);
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        internal static bool IsPlaying(Tween tween) => tweens.Contains(tween);

        internal static List<Tween> Of(object target) => tweens.FindAll(x => x.target == target);
    }
}
