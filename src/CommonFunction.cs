using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// Small shared helpers: asset loading from Resources and enum attributes.
/// </summary>
public class CommonFunction
{
    #region Resources

    /// <summary>
    /// The prefab Resources/path/name (not instantiated), or null if there is none.
    /// </summary>
    public static GameObject LoadGameObject(string path, string name)
    {
        return Resources.Load(path + "/" + name, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// The texture at Resources/path, or null if there is none.
    /// </summary>
    public static Texture LoadTextureAsset(string path)
    {
        return Resources.Load(path, typeof(Texture)) as Texture;
    }

    /// <summary>
    /// The material at Resources/path, or null if there is none.
    /// </summary>
    public static Material LoadMaterialAsset(string path)
    {
        return Resources.Load(path, typeof(Material)) as Material;
    }

    #endregion

    #region Enum

    /// <summary>
    /// The attribute of type T put on that enum value, e.g. the EnumClassValue of an
    /// EnumDataTables value; default (null) when it has none.
    /// </summary>
    public static T RetrieveEnum<T>(Enum e)
    {
        FieldInfo field = e.GetType().GetField(e.ToString());
        if (field == null)
            return default(T);

        object[] attributes = field.GetCustomAttributes(typeof(T), false);
        if (attributes.Length == 0)
            return default(T);

        return (T)attributes[0];
    }

    #endregion
}
