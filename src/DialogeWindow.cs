/*
 * A modal window that shows text with confirm and cancel buttons and plays Animator triggers to
 * open and close. The Open overloads chain downward: button labels, then content, then the confirm
 * callback, then activation. The callback runs only on confirm and is cleared afterwards, so it
 * runs at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogeWindow : MonoBehaviour
{
    #region Editor Properties

    public Text DialogeContent;
    public Text ConfirmButtonText;
    public Text CancelButtonText;
    #endregion

    #region Private Properties

    private Action _animationCompletedCallback;

    #endregion
    
    #region Public Method

    public void Open(string dialogeContent, Action callback)
    {
        DialogeContent.text = dialogeContent;
        Open(callback);
    }
    
    public void Open(string confirmButtonText,string cancelButtonText,string dialogeContent, Action callback)
    {
        ConfirmButtonText.text = confirmButtonText;
        CancelButtonText.text  = cancelButtonText;
        Open(dialogeContent, callback);
    }

    public void Open(Action callback)
    {
        _animationCompletedCallback = callback;
        Open();
    }
    
    public void Open()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("Open");
    }

    /// <summary>
    /// Clears the content and starts the close animation; the object stays active until
    /// CloseAnimationComplete runs.
    /// </summary>
    public void Close()
    {
        DialogeContent.text = string.Empty;
        GetComponent<Animator>().SetTrigger("Close");
    }

    public void OnConfirmButtonClick()
    {
        if (_animationCompletedCallback != null)
        {
            _animationCompletedCallback();
        }
        _animationCompletedCallback = null;
        Close();
    }
    
    public void OnCancelButtonClick()
    {
        Close();
    }

    /// <summary>
    /// Deactivates the window, which ends the Close sequence.
    /// </summary>
    public void CloseAnimationComplete()
    {
       gameObject.SetActive(false);
    }

    #endregion
}
