/*
 * Listens for the completion events of the Android rate-us, dialog and message popups and logs
 * which button the user pressed. Handlers are added in OnEnable and removed in OnDisable, so they
 * run only while the component is enabled, and a disabled or destroyed object is not left
 * subscribed to the static events.
 */
using UnityEngine;

public class NativeController : MonoBehaviour
{
  private void OnEnable()
  {
    AndroidRateUsPopUp.onRateUSPopupComplete += OnRateUSPopupComplete; 
    AndroidDialog.onDialogPopupComplete      += OnDialogPopupComplete;
    AndroidMessage.onMessagePopupComplete    += OnMessagePopupComplete;
  }
  
  private void OnDisable()
  {
    AndroidRateUsPopUp.onRateUSPopupComplete -= OnRateUSPopupComplete;
    AndroidDialog.onDialogPopupComplete      -= OnDialogPopupComplete;
    AndroidMessage.onMessagePopupComplete    -= OnMessagePopupComplete;
  }

  private void OnRateUSPopupComplete(MessageState state) 
  {
    // Any state other than RATED, REMIND or DECLINED is ignored without logging.
    switch(state)
    {
      case MessageState.RATED:
        Debug.Log ("Rate Button pressed");
        break;
      case MessageState.REMIND:
        Debug.Log ("Remind Button pressed");
        break;
      case MessageState.DECLINED:
        Debug.Log ("Declined Button pressed");
        break;
    }
  }

  private void OnDialogPopupComplete(MessageState state) 
  {
    switch(state)
    {
      case MessageState.YES:
      Debug.Log ("Native Dialog - Yes button pressed");
      break;
      case MessageState.NO:
      Debug.Log ("Native Dialog - No button pressed");
      break;
    }
  }

  private void OnMessagePopupComplete(MessageState state) 
  {
    Debug.Log ("Ok button Clicked");
  }
}
