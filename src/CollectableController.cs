/*
 * Holds the running currency and a separate total in one shared instance, and raises an event on
 * each add or decrease so listeners can update.
 */
using System;
using UnityEngine;

public class CollectableController : MonoBehaviour {

    public static CollectableController singleton;

    private int currencyAmount;
    private int totalAmount;

    public int CurrencyAmount{
        get {
            return currencyAmount;
        }
    }

    public int TotalCurrencyAmount {
        get {
            return totalAmount;
        }
    }

    public System.Action OnCurrencyAdded;

    public Action<int> OnCurrencyDecreased;

    public void Awake() {
        if (singleton == null) {
            singleton = this;
        }
        else {
            // Only the duplicate component is removed, not its GameObject; the first instance
            // stays the singleton.
            Destroy(this);
            return;
        }
    }

    public void AddCurrency(int amount) {
        this.currencyAmount += amount;
        if(OnCurrencyAdded != null) {
            OnCurrencyAdded.Invoke();
        }
    }

    /// <summary>
    /// Unlike the other two changers, this raises no event.
    /// </summary>
    public void AddTotal(int amount) {
        this.totalAmount += amount;
    }
    
    /// <summary>
    /// There is no lower bound: 5 minus 8 leaves -3.
    /// </summary>
    public void DecreaseAmount(int amount) {
        this.currencyAmount -= amount;
        if(OnCurrencyDecreased != null) {
            OnCurrencyDecreased.Invoke(amount);
        }
    }
}
