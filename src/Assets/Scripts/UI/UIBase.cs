using UnityEngine;

// The base of the game's UI parts: tint, bounds and sorting order over the child sprites and texts.
public class UIBase : MonoBehaviour
{
    public class SortingOrder
    {
        public UIBase owner;
        int _index;

        public int index
        {
            get { return _index; }
            set
            {
                foreach (var sprite in owner.GetComponentsInChildren<tk2dBaseSprite>(true))
                    sprite.SortingOrder += value - _index;
                foreach (var text in owner.GetComponentsInChildren<TMPro.TextMeshPro>(true))
                    text.sortingOrder += value - _index;
                _index = value;
            }
        }
    }

    public SortingOrder sortingOrder;
    Color _color = Color.white;

    protected virtual void Awake()
    {
        sortingOrder = new SortingOrder { owner = this };
    }

    public Color Color
    {
        get { return _color; }
        set
        {
            _color = value;
            foreach (var sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
                sprite.color = new Color(value.r, value.g, value.b, sprite.color.a);
        }
    }

    public Bounds Bounds
    {
        get
        {
            var renderers = GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
                return new Bounds(transform.position, Vector3.zero);
            var bounds = renderers[0].bounds;
            foreach (var renderer in renderers)
                bounds.Encapsulate(renderer.bounds);
            return bounds;
        }
    }
}
