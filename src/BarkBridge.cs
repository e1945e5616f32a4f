using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// On a speaker: ends its bark when the spoken bark line finishes.
/// </summary>
public class BarkBridge : MonoBehaviour
{
    /// <summary>
    /// Ends the bark of the bark UI under this object (its text hides). The bark UI object itself
    /// stays active so the next bark finds it.
    /// </summary>
    public void OnBarkEnd()
    {
        UnityUIBarkUI barkUI = GetComponentInChildren<UnityUIBarkUI>();
        if (barkUI != null)
        {
            barkUI.Hide();
        }
    }
}
