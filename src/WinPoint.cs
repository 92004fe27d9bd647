/*
 * A goal tile that polls a 0.3-radius circle on the box layer each physics step. It sets HasBox
 * only for a ChildBox, and BoxManager reads that flag to detect a win. It remembers the last box
 * found so FixedPos can snap it onto the tile.
 */
using System.Collections;
using UnityEngine;

public class WinPoint : MonoBehaviour
{
    #region Editor Properties

    [HideInInspector]
    public bool HasBox;

    #endregion

    #region Private Properties

    private Animator       _animator;
    [SerializeField]
    private Ice.Box.BoxBase _containBoxBase;

    #endregion

    void Start()
    {
        _animator = GetComponent<Animator>();
        StartCoroutine(CheckHasBox());
    }

    private IEnumerator CheckHasBox()
    {
        while (true)
        {
            var hitBox = Physics2D.OverlapCircle(transform.position, 0.3f, 1 << LayerManager.BoxLayer);
            if (hitBox != null && hitBox.transform.tag == "ChildBox")
            {
                _containBoxBase = hitBox.transform.GetComponent<Ice.Box.ChildBox>();
                HasBox          = true;
                // The Alert trigger is set again every step while the tile is occupied.
                PlayAlert();
            }
            else
            {
                // Any other tag counts as empty.
                HasBox = false;
                StopAlert();
            }

            yield return new WaitForFixedUpdate();
        }
    }

    public void FixedPos()
    {
        _containBoxBase.transform.position = transform.position;
    }

    public void PlayAlert()
    {
        _animator.SetTrigger("Alert");
    }

    public void StopAlert()
    {
        _animator.SetTrigger("StopAlert");
    }
}
