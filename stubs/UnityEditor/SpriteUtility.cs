// Stand-in for the editor's sprite utility, written from what src/previewutil.cs looks up: a preview texture of the asked size.
using UnityEngine;

namespace UnityEditor
{
    public static class SpriteUtility
    {
        public static Texture2D RenderStaticPreview(Sprite sprite, Color color, int width, int height) => new Texture2D(width, height) { name = sprite.name };
    }
}
