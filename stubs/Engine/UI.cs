// Stand-in for the game engine, written from what src/ and the host program call: UI, pointer events, text, tilemaps and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>A UI element that is drawn and, with raycastTarget, takes the pointer.</summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Outline : Behaviour
    {
        public Color effectColor;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ToList().ForEach(l => l());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    /// <summary>
    /// Sends pointer events to the first handler from the topmost UI element under the pointer up
    /// through its parents, and clicks to buttons.
    /// </summary>
    public static class EventSystem
    {
        static GameObject hovered, pressed;
        static IDragHandler dragging;
        static Vector2 pressPosition, last;

        static T Handler<T>(GameObject g)
        {
            for (var t = g?.transform; t != null; t = t.parent)
            {
                var h = t.gameObject.components.OfType<T>().FirstOrDefault(c => ((Behaviour)(object)c).enabled);
                if (h != null) return h;
            }
            return default;
        }

        static GameObject TopAt(Vector2 p) => Engine.Objects().LastOrDefault(g => g.transform is RectTransform r
            && g.components.OfType<Graphic>().Any(c => c.enabled && c.raycastTarget) && RectTransformUtility.RectangleContainsScreenPoint(r, p));

        internal static void Process()
        {
            Vector2 pos = Input.mousePosition;
            var data = new PointerEventData { position = pos };
            var top = TopAt(pos);
            if (top != hovered)
            {
                Handler<IPointerExitHandler>(hovered)?.OnPointerExit(data);
                Handler<IPointerEnterHandler>(top)?.OnPointerEnter(data);
                hovered = top;
            }
            if (Input.GetMouseButtonDown(0)) { pressed = top; pressPosition = pos; }
            // Dragging begins on any pointer movement while the button is held. Unity's
            // EventSystem waits for the pointer to pass pixelDragThreshold, 10 pixels by default.
            if (dragging == null && pressed != null && Input.held.Contains("mouse0") && pos != pressPosition)
            {
                dragging = Handler<IDragHandler>(pressed);
                (dragging as IBeginDragHandler)?.OnBeginDrag(new PointerEventData { position = pressPosition });
            }
            if (dragging != null && pos != last) dragging.OnDrag(data);
            if (Input.GetMouseButtonUp(0))
            {
                var button = Handler<Button>(pressed);
                if (dragging != null) (dragging as IEndDragHandler)?.OnEndDrag(data);
                else if (button != null && button == Handler<Button>(top) && button.interactable) button.onClick.Invoke();
                dragging = null;
                pressed = null;
            }
            last = pos;
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public enum TextAlignmentOptions { Center }

    public class TextMeshProUGUI : Graphic
    {
        public string text = string.Empty;
    }

    public class TextMeshPro : Behaviour
    {
        public string text = string.Empty;
        public TextAlignmentOptions alignment;
        public float fontSize;
        public Color color;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = string.Empty;
        public bool interactable = true;
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    /// <summary>Cells of size one from the origin.</summary>
    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public Vector3Int WorldToCell(Vector3 p) => new Vector3Int((int)Math.Floor(p.x), (int)Math.Floor(p.y), 0);
        public Vector3 GetCellCenterWorld(Vector3Int c) => new Vector3(c.x + 0.5f, c.y + 0.5f, 0);
        public TileBase GetTile(Vector3Int c) => tiles.TryGetValue(c, out var t) ? t : null;

        public void SetTile(Vector3Int c, TileBase tile)
        {
            if (tile == null) tiles.Remove(c); else tiles[c] = tile;
        }

        /// <summary>
        /// Bounds are recomputed from the tiles present, so they shrink as tiles are removed.
        /// Unity's cellBounds does not shrink until CompressBounds is called.
        /// </summary>
        public BoundsInt cellBounds => tiles.Count == 0 ? default : new BoundsInt(tiles.Keys.Min(c => c.x), tiles.Keys.Min(c => c.y), tiles.Keys.Max(c => c.x) + 1, tiles.Keys.Max(c => c.y) + 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingLoad = sceneBuildIndex;
    }
}
