using UnityEngine;

/// <summary>
/// A screen that answers the back key (Escape, Android's back button).
/// </summary>
public abstract class BaseUI : MonoBehaviour
{
    public abstract void OnBackButtonPressed();

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnBackButtonPressed();
        }
    }
}
