/*
 * Renders a sprite preview texture by calling UnityEditor.SpriteUtility.RenderStaticPreview
 * through reflection with a white tint. If the type or the matching (Sprite, Color, int, int)
 * overload is not found, it returns null instead. GetType looks for the type in three places, in
 * order: Type.GetType, then the assembly named by the text before the first dot, then each
 * assembly referenced by the executing one.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class PreviewUtil
{
    public static Texture2D RenderStaticPreview(Sprite sprite, int width, int height)
    {
        var SpritePreview_t = GetType("UnityEditor.SpriteUtility");
        if (null == SpritePreview_t) return null;
        var func = SpritePreview_t.GetMethod("RenderStaticPreview",
        new Type[] { typeof(Sprite), typeof(Color), typeof(int), typeof(int) });
        if (null == func) return null;
        object[] parameters = new object[] { sprite, Color.white, width, height };
        // Invoke ignores its first argument when the method is static.
        object result = func.Invoke("RenderStaticPreview" , parameters);
        return result as Texture2D;
    }

    private static Type GetType(string TypeName)
    {
        var Type = System.Type.GetType(TypeName);
        if (Type != null) return Type;

        if (TypeName.Contains(".")) {
            // For "UnityEditor.SpriteUtility" this gives the assembly name "UnityEditor".
            var assemblyName = TypeName.Substring(0, TypeName.IndexOf('.'));
            Assembly assembly;
            try { assembly = Assembly.Load(assemblyName); }
            catch (System.IO.FileNotFoundException) { return null; }
            if (null == assembly) return null;
            Type = assembly.GetType(TypeName);
            if (Type != null) return Type;
        }

        var currentAssembly = Assembly.GetExecutingAssembly();
        var referencedAssemblies = currentAssembly.GetReferencedAssemblies();
        // Returns the first referenced assembly that defines the type, or null if none does.
        foreach (var assemblyName in referencedAssemblies)
        {
            var assembly = Assembly.Load(assemblyName);
            if (assembly != null)
            {
                Type = assembly.GetType(TypeName);
                if (Type != null) return Type;
            }
        }
        return null;
    }
}
