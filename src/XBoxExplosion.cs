/*
 * Destroys the whole game object this component sits on when AutoDespawn is called.
 */
using UnityEngine;
using DG.Tweening;
using Ice.EntryPoint;

public class XBoxExplosion : MonoBehaviour
{
    public void AutoDespawn()
    {
        Destroy(gameObject);
    }
}
