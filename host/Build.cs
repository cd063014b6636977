// Helpers for composing scenes in code, as a loaded Unity scene would hold its objects.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    static class Build
    {
        public static GameObject Obj(string name, Transform parent, params Type[] types)
        {
            var go = new GameObject(name, types);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Obj(string name, Vector3 position, Transform parent, params Type[] types)
        {
            GameObject go = Obj(name, parent, types);
            go.transform.localPosition = position;
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>The first user layer: the scenery that the movers' wall rays see.</summary>
        public const int WallLayer = 8;

        /// <summary>A solid piece of scenery with a box and a tag on the wall layer, blank art.</summary>
        public static GameObject Solid(string name, string tag, Vector3 size, Vector3 position = default, Transform parent = null)
        {
            GameObject go = Obj(name, position, parent);
            go.tag = tag;
            go.layer = WallLayer;
            Box(go, size);
            return go;
        }

        public static GameObject UI(string name, Transform parent, Vector2 position = default)
        {
            GameObject go = Obj(name, parent, typeof(RectTransform));
            go.transform.localPosition = position;
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "", Vector2 position = default)
        {
            var t = UI(name, parent, position).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick)
        {
            var b = UI(name, parent).AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static Image Image(string name, Transform parent) => UI(name, parent).AddComponent<Image>();

        public static AudioClip Clip(string name) => new AudioClip { name = name };

        /// <summary>A SoundScript with one AudioSource per source tag and a named clip per clip tag.</summary>
        public static SoundScript Sound(GameObject go, string[] sources, params string[] clips)
        {
            var s = go.AddComponent<SoundScript>();
            s.sourceTags = sources;
            s.audioSources = Array.ConvertAll(sources, _ => go.AddComponent<AudioSource>());
            s.sourceVolumes = Array.ConvertAll(sources, _ => 1f);
            s.clipTags = clips;
            s.audioClips = Array.ConvertAll(clips, Clip);
            return s;
        }

        public static Light Light(string name, Transform parent, float intensity, Vector3 position = default)
        {
            var l = Obj(name, position, parent).AddComponent<Light>();
            l.intensity = intensity;
            return l;
        }

        /// <summary>A blank placeholder model: an object with an Animator and nothing to draw.</summary>
        public static GameObject Visual(string name, Transform parent = null)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Animator>();
            return go;
        }
    }
}
