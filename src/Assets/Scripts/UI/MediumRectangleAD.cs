using UnityEngine;

// The medium rectangle ad beside the pause window: its frame shows, with no ad network behind it.
public class MediumRectangleAD : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
