// Stand-in for the game: the component that marks an enemy's collider, and the two weapons whose
// swings the plug-in patches. Each casts from its holder forward out to the weapon's normal reach.
using System.Runtime.CompilerServices;
using UnityEngine;

public class EnemyAICollisionDetect : MonoBehaviour
{
}

public class Shovel : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public RaycastHit[] HitShovel() =>
        Physics.SphereCastAll(transform.position, 0.8f, Vector3.forward, 1f, 1, QueryTriggerInteraction.Collide);
}

public class KnifeItem : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public RaycastHit[] HitKnife() =>
        Physics.SphereCastAll(transform.position, 0.3f, Vector3.forward, 0.5f, 1, QueryTriggerInteraction.Collide);
}
