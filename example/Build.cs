// Scene-building helpers of the console host: objects, UI elements and blank placeholder art.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    static class Build
    {
        /// <summary>
        /// SetParent with worldPositionStays false keeps the given x, y, z relative to the parent
        /// rather than to the world. A null tag leaves the object's default tag unchanged.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = new Vector3(x, y, z);
            if (tag != null) g.tag = tag;
            return g;
        }

        /// <summary>
        /// The setup delegate runs after AddComponent returns. On an active object Unity runs the
        /// component's Awake inside AddComponent, so Awake sees the default field values, not the
        /// ones set here.
        /// </summary>
        public static T Add<T>(this GameObject g, Action<T> setup = null) where T : Component
        {
            T c = g.AddComponent<T>();
            setup?.Invoke(c);
            return c;
        }

        public static GameObject Child(this GameObject g, string name, float x = 0, float y = 0, float z = 0) { return Go(name, g.transform, x, y, z); }

        /// <summary>
        /// Adds a box collider of size sx by sy by sz, with its center raised by cy. Passing half
        /// the height, as callers do, puts the bottom of the box on the object's origin; for
        /// example, a size of 10 with cy 5 spans y 0 to 10.
        /// </summary>
        public static BoxCollider Box(this GameObject g, float sx, float sy, float sz, float cy = 0, bool trigger = false)
        {
            return g.Add<BoxCollider>(b => { b.size = new Vector3(sx, sy, sz); b.center = new Vector3(0, cy, 0); b.isTrigger = trigger; });
        }

        public static GameObject Rotated(this GameObject g, float yaw) { g.transform.localRotation = Quaternion.Euler(0, yaw, 0); return g; }

        /// <summary>
        /// Returns the same object so calls can chain. Children added later stay inactive in the
        /// hierarchy while this parent is inactive.
        /// </summary>
        public static GameObject Inactive(this GameObject g) { g.SetActive(false); return g; }

        #region UI
        /// <summary>
        /// The RectTransform is added before SetParent, so the object is placed in the parent's
        /// rect space. worldPositionStays false keeps its local values.
        /// </summary>
        public static GameObject Ui(string name, Transform parent)
        {
            var g = new GameObject(name);
            g.AddComponent<RectTransform>();
            g.transform.SetParent(parent, false);
            return g;
        }

        public static GameObject Panel(string name, Transform parent) { GameObject g = Ui(name, parent); g.Add<Image>(); return g; }

        public static Text Txt(string name, Transform parent, string text = "") { return Ui(name, parent).Add<Text>(t => t.text = text); }

        public static Image Img(string name, Transform parent) { return Ui(name, parent).Add<Image>(); }

        /// <summary>
        /// With a null name the image gets no texture. Otherwise it gets a blank placeholder
        /// texture carrying that name.
        /// </summary>
        public static RawImage RawImg(string name, Transform parent, string texture = null)
        {
            return Ui(name, parent).Add<RawImage>(r => r.texture = texture == null ? null : Tex(texture));
        }

        public static GameObject Btn(string name, Transform parent, string label = null)
        {
            GameObject g = Ui(name, parent);
            g.Add<Image>();
            g.Add<Button>();
            if (label != null) Txt("Text", g.transform, label);
            return g;
        }

        public static Slider Sldr(string name, Transform parent, float min, float max, float value)
        {
            return Ui(name, parent).Add<Slider>(s => { s.minValue = min; s.maxValue = max; s.value = value; });
        }
        #endregion

        #region Placeholder art
        /// <summary>
        /// The three placeholders carry only a name: a texture, a clip and a material with a null
        /// shader and no content.
        /// </summary>
        public static Texture Tex(string name) { return new Texture { name = name }; }
        public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
        public static Material Mat(string name) { return new Material((Shader)null) { name = name }; }

        /// <summary>
        /// Adds a MeshRenderer with one new placeholder material per name, in the given order. For
        /// example, "paint", "glass" gives two material slots.
        /// </summary>
        public static MeshRenderer Look(this GameObject g, params string[] materials)
        {
            return g.Add<MeshRenderer>(r => r.sharedMaterials = Array.ConvertAll(materials, Mat));
        }
        #endregion
    }
}
