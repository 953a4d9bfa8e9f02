/*
 * Helpers that create GameObjects and components for the scene builders. Go, Add, Label, Btn and
 * Canvas each make one object, optionally parented and inactive. Wire reflects over a component's
 * serialized fields and creates a child object for every one that is still empty, which is why
 * builders assign fields of custom types before calling it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Builds scene objects as a saved Unity scene holds them.
public static class Kit
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the local transform, so a new child starts at its
        // parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = Go(name, parent, active);
        // A Button gets an Image first, so it has a graphic for UI raycasts to hit.
        if (typeof(T) == typeof(Button)) go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<ButtonAudio>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Canvas Canvas(string name = "Canvas")
    {
        var canvas = Add<Canvas>(name);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    // Creates the plain child objects that a component's inspector fields point at.
    public static T Wire<T>(T c) where T : Component
    {
        var engine = typeof(GameObject).Assembly;
        // Walks from the concrete type up to the first engine type, such as MonoBehaviour.
        // DeclaredOnly makes each level contribute only its own fields.
        for (var type = c.GetType(); type != null && type.Assembly != engine; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // && binds tighter than ||. A field is skipped when it is private without
                // SerializeField, or when it already holds a live object. Values that are not
                // Objects read as null and fall through the type checks untouched.
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(c) as Object != null) continue;
                var ft = field.FieldType;
                if (ft == typeof(GameObject)) field.SetValue(c, Go(field.Name, c.transform));
                else if (ft == typeof(Transform) || ft == typeof(RectTransform)) field.SetValue(c, Go(field.Name, c.transform).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == engine)
                {
                    var go = Go(field.Name, c.transform);
                    if (ft == typeof(Button)) go.AddComponent<Image>();
                    field.SetValue(c, go.AddComponent(ft));
                }
            }
        }
        return c;
    }
}
