// Helpers for the scene and prefab builders: they create the game's real classes and set the serialized fields
// that the editor's files would hold.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Static helpers that each build or change one object and return it, so calls can nest inline, as
/// in B.Inactive(B.Button(...)) or B.Set(B.New&lt;T&gt;(...), ...).gameObject.
/// </summary>
public static class B
{
    /// <summary>
    /// Instance fields of any visibility. Field adds DeclaredOnly and checks each base type in
    /// turn, so it also finds private fields declared on base classes, which a lookup on the
    /// derived type alone would miss.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A new object under the parent, with the given components.</summary>
    public static GameObject Go(string name, Transform parent = null, params Type[] components)
    {
        GameObject g = new GameObject(name);
        // With worldPositionStays false, the new object keeps its default local position, rotation
        // and scale, so it sits at the parent's origin.
        if (parent != null) g.transform.SetParent(parent, false);
        foreach (Type t in components) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// A null GameObject parent becomes a null Transform, so the object is created without a
    /// parent.
    /// </summary>
    public static GameObject Go(string name, GameObject parent, params Type[] components) { return Go(name, parent == null ? null : parent.transform, components); }

    /// <summary>A new object under the parent holding one component of type T.</summary>
    public static T New<T>(string name, Transform parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }
    public static T New<T>(string name, GameObject parent) where T : Component { return Go(name, parent).AddComponent<T>(); }

    /// <summary>
    /// Starts at the runtime type and walks up BaseType, returning the first field with that name.
    /// A field on a derived type therefore hides a same-named one on its base; if no type in the
    /// chain declares the field, the result is null.
    /// </summary>
    static FieldInfo Field(Type t, string field)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        return null;
    }

    /// <summary>Sets a field as the editor would set a serialized one (private ones too).</summary>
    public static T Set<T>(T target, string field, object value)
    {
        // Uses the object's runtime type rather than T, so a derived class's field can be set
        // through a base-typed reference.
        FieldInfo f = Field(target.GetType(), field);
        // A misspelled name throws here and names the type, rather than being skipped.
        if (f == null) throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, value);
        return target;
    }

    /// <summary>
    /// The array alternates name and value; for example, Set(x, "a", 1, "b", 2) sets a, then b.
    /// Names must be strings, and the count must be even so that every name has a value.
    /// </summary>
    public static T Set<T>(T target, params object[] fieldsAndValues)
    {
        for (int i = 0; i < fieldsAndValues.Length; i += 2) Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
        return target;
    }

    public static object Get(object target, string field)
    {
        FieldInfo f = Field(target.GetType(), field);
        if (f == null) throw new MissingFieldException(target.GetType().Name, field);
        return f.GetValue(target);
    }

    /// <summary>A button whose onClick calls the handler, as the editor's persistent listeners do.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        // The Image is added before the Button, so the button has a graphic on the same object.
        GameObject g = Go(name, parent, typeof(Image));
        Button b = g.AddComponent<Button>();
        if (onClick != null) b.onClick.AddPersistentListener(onClick);
        return b;
    }

    public static Button Button(string name, GameObject parent, UnityAction onClick = null) { return Button(name, parent.transform, onClick); }

    public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChanged = null, bool isOn = true)
    {
        GameObject g = Go(name, parent, typeof(Image));
        Toggle t = g.AddComponent<Toggle>();
        t.isOn = isOn;
        if (onChanged != null) t.onValueChanged.AddPersistentListener(onChanged);
        return t;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = New<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI t = New<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, string sprite = null)
    {
        Image i = New<Image>(name, parent);
        if (sprite != null) i.sprite = Sprite(sprite);
        return i;
    }

    /// <summary>A blank sprite (art is a placeholder here).</summary>
    public static Sprite Sprite(string name)
    {
        // Each call makes its own 64 by 64 texture, and a sprite covers all of it with the pivot
        // at its centre; calls share nothing.
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static TextAsset TextFile(string path) { return Resources.Load<TextAsset>(path); }

    /// <summary>
    /// The cast turns a null result into null, but throws if the asset at the path is not a
    /// GameObject.
    /// </summary>
    public static GameObject Prefab(string path) { return (GameObject)Resources.Load(path); }

    /// <summary>
    /// Deactivates the component's object and returns the same component, so it can wrap a builder
    /// call inline.
    /// </summary>
    public static T Inactive<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
    public static GameObject Inactive(GameObject g) { g.SetActive(false); return g; }
}
