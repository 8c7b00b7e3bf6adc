// Stand-in for the Unity engine (UnityEngine.UI layout components and Canvas parts): hold their settings; nothing is laid out or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Layout and canvas components here only hold their settings: zero padding, 100 by 100 grid
    /// cells, layout sizes of -1 left unset. Changing them moves, sizes or draws nothing.
    /// </summary>
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
    }


    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }
}
