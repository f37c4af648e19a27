/*
 * Chains native yes/no dialogs. The first asks whether the player enjoys the game; yes opens the
 * rating dialog and no opens the feedback dialog. Each answer is first reported to
 * AnalyticsManager and then either cancels or delays RateNotifier, with a yes on either follow-up
 * also opening the store link that Start reads.
 */
using UnityEngine;

public class NativePopupManager : MonoBehaviour
{
  private string url;
  private NativeController nativeController;

  void Awake() {
    nativeController = GetComponent<NativeController>();
  }

  void Start() {
    // The same Android market link serves both the rating and the feedback yes buttons.
    url = ProjectInitialiser.Instance.androidStoreLink;
  }

  public void showEnjoyDialog() {
    Debug.Log("Enjoy dialog");
    NativeDialog dialog = new NativeDialog("Mirror Dash", "Enjoying Mirror Dash?", "Yes!", "Not Really");
    // Clearing both lists first means only the handlers added below run, in the order added: the
    // analytics report, then the follow-up action.
    dialog.yesButtonCallbacks.Clear();
    dialog.noButtonCallbacks.Clear();

    dialog.yesButtonCallbacks.Add(() => { AnalyticsManager.dialogClick("EnjoyDialog", true); });
    dialog.yesButtonCallbacks.Add(showRateUsDialog);
    dialog.noButtonCallbacks.Add(() => { AnalyticsManager.dialogClick("EnjoyDialog", false); });
    dialog.noButtonCallbacks.Add(showFeedbackDialog);
    dialog.init();
  }

  public void showFeedbackDialog() {
    NativeDialog dialog = new NativeDialog("Mirror Dash","Would you mind giving us some feedback?", "Ok, sure", "No, thanks");
    dialog.yesButtonCallbacks.Clear();
    dialog.noButtonCallbacks.Clear();

    dialog.yesButtonCallbacks.Add(() => { AnalyticsManager.dialogClick("FeedbackDialog", true); Application.OpenURL(url); });
    dialog.yesButtonCallbacks.Add(RateNotifier.cancelRateNotifier);
    dialog.noButtonCallbacks.Add(() => { AnalyticsManager.dialogClick("FeedbackDialog", false); });
    dialog.noButtonCallbacks.Add(RateNotifier.cancelRateNotifier);
    dialog.init();
  }

  public void showRateUsDialog() {
    NativeDialog dialog = new NativeDialog("Mirror Dash","How about a rating on the AppStore, then ?", "Ok, sure", "No, thanks");
    dialog.yesButtonCallbacks.Clear();
    dialog.noButtonCallbacks.Clear();

    dialog.yesButtonCallbacks.Add(() => { AnalyticsManager.dialogClick("RateDialog", true); Application.OpenURL(url); });
    dialog.yesButtonCallbacks.Add(RateNotifier.cancelRateNotifier);
    dialog.noButtonCallbacks.Add(() => { AnalyticsManager.dialogClick("RateDialog", false); });
    dialog.noButtonCallbacks.Add(RateNotifier.delayRateNotifier);
    dialog.init();
  }
}
