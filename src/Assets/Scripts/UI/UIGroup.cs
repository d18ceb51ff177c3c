using UnityEngine;
using TMPro;

// A UI part whose sprites and texts fade together.
public class UIGroup : UIBase
{
    tk2dBaseSprite[] sprites;
    TextMeshPro[] texts;
    float _alpha = 1;

    public void findRenderers(bool includeInactive)
    {
        sprites = GetComponentsInChildren<tk2dBaseSprite>(includeInactive);
        texts = GetComponentsInChildren<TextMeshPro>(includeInactive);
    }

    public float Alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = value;
            if (sprites == null)
                findRenderers(true);
            foreach (var sprite in sprites)
                sprite.SetAlpha(value);
            foreach (var text in texts)
                text.SetAlpha(value);
        }
    }
}
