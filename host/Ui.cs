/*
 * Builds UI objects in code and hands back the component made. Rect creates a GameObject with a
 * RectTransform and hangs it under a parent, and the other factories add their components to such
 * an object. Where a callback is given, they subscribe it to the component's event. Ease and Fade
 * return a fresh curve and gradient on each call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the UI objects of the scenes: each button or field calls the method given for it.
    /// </summary>
    public static class Ui
    {
        public static RectTransform Rect(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the new object's local position, rotation and scale, so it
            // starts at its parent's origin; with a null parent it stays at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return (RectTransform)go.transform;
        }

        // A panel: shown by the screen with what it holds.
        public static RectTransform Panel(string name, Transform parent, bool active = true)
        {
            RectTransform rect = Rect(name, parent, active);
            rect.gameObject.AddComponent<Image>();
            return rect;
        }

        public static Image Icon(string name, Transform parent, bool active = true)
        {
            return Rect(name, parent, active).gameObject.AddComponent<Image>();
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Rect(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
        {
            RectTransform rect = Rect(name, parent);
            // The Image gives the button a graphic to draw, and raycasts need that graphic to
            // reach it, so without it the button could not be clicked.
            rect.gameObject.AddComponent<Image>();
            Button b = rect.gameObject.AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            // The text goes on a child object named "Label", so the button's Image and its Text
            // each sit on their own GameObject.
            if (label != null) Label("Label", rect, label);
            return b;
        }

        public static InputField Field(string name, Transform parent, UnityAction<string> onEndEdit, string text = "")
        {
            InputField f = Rect(name, parent).gameObject.AddComponent<InputField>();
            f.text = text;
            if (onEndEdit != null) f.onEndEdit.AddListener(onEndEdit);
            return f;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, UnityAction<float> onChange, bool wholeNumbers = false)
        {
            Slider s = Rect(name, parent).gameObject.AddComponent<Slider>();
            s.minValue = min;
            s.maxValue = max;
            s.wholeNumbers = wholeNumbers;
            // The listener is added after the range is set, so any clamping of the value while the
            // range is set does not call onChange.
            if (onChange != null) s.onValueChanged.AddListener(onChange);
            return s;
        }

        public static AnimationCurve Ease()
        {
            // A Keyframe built from time and value alone has zero tangents, so the curve is flat
            // at each key; it reaches 0.8 at time 0.5, so most of the rise happens in the first
            // half.
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 1));
        }

        public static Gradient Fade(Color from, Color to)
        {
            Gradient g = new Gradient();
            // The alpha keys come from the two colours, so Fade(white, clear) fades out, with
            // alpha 0.5 at time 0.5 where the two keys blend.
            g.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) }, new[] { new GradientAlphaKey(from.a, 0), new GradientAlphaKey(to.a, 1) });
            return g;
        }
    }
}
