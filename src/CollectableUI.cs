/*
 * Mirrors the collectable count in a text field. It listens to the controller's add and decrease
 * events, keeps its own running count starting at zero, and plays an animator trigger on each add.
 * SetText overrides the text and hides the x marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectableUI : MonoBehaviour {
    [SerializeField] private CollectableController collectables;
    [SerializeField] private Text snowCount;
    [SerializeField] private Text x;

    [SerializeField] private Animator snowAnimator;
    private int count =0;

    public bool IsXEnabled
    {
        get { return x.gameObject.activeSelf; }
        set { x.gameObject.SetActive(value); }
    }

    void Start () {
        if (collectables == null)
        {
            collectables = CollectableController.singleton;
        }
        collectables.OnCurrencyAdded += OnCurrencyAddHandler;
        collectables.OnCurrencyDecreased += OnCurrencyDecreaseHandler;

    }

    private void OnDestroy()
    {
        if (collectables != null)
        {
            collectables.OnCurrencyAdded -= OnCurrencyAddHandler;
            collectables.OnCurrencyDecreased -= OnCurrencyDecreaseHandler;
        }
    }

    private void OnCurrencyDecreaseHandler(int amount)
    {
        // The local count drops by the amount and the new value is shown; for example, count 7
        // with amount 3 shows 4.
        snowCount.text = (count -= amount).ToString();
    }

    private void OnCurrencyAddHandler()
    {
        // Each add event counts as one, whatever amount the controller itself added.
        snowCount.text = (++count).ToString();
        snowAnimator.SetTrigger("OnAdd");
    }

    public void SetText(string newText)
    {
        snowCount.text = newText;
        IsXEnabled = false;
    }
}
