/*
 * Removes its own game object when Despawn is invoked.
 */
using UnityEngine;

public class BoomAnimation : MonoBehaviour
{
    void Despawn()
    {
        Destroy(this.gameObject);
    }
}
