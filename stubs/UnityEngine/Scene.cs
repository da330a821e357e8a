// Stand-in for the Unity engine (not the engine itself): what is drawn and heard, as plain data.
// Sounds print what the player would hear; the animator follows the triggers that the scene maps.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[1];
        public Material material { get => sharedMaterials[0]; set => sharedMaterials[0] = value; }
        // A copy, as in the engine: a change counts only when the array is set back.
        public Material[] materials { get => (Material[])sharedMaterials.Clone(); set => sharedMaterials = (Material[])value.Clone(); }
    }

    public class RectTransform : Component
    {
        public enum Axis { Horizontal }
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public void SetSizeWithCurrentAnchors(Axis axis, float size) => sizeDelta.x = size;
    }

    public class SkinnedMeshRenderer : Renderer { }
    public class Cloth : Component { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public void Play() => Debug.Log("[sound] " + name + (loop ? " (loop)" : ""));
        public void Stop() => Debug.Log("[sound] " + name + " stops");
    }

    // A plain linear mapping: pixelsPerUnit screen pixels to one world unit.
    public class Camera : Behaviour
    {
        public float pixelsPerUnit = 100;
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x / pixelsPerUnit, p.y / pixelsPerUnit, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x * pixelsPerUnit, p.y * pixelsPerUnit, p.z);
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    // The controller is scene data: each trigger leads to a state, and a state may go on to
    // another after some seconds.
    public class Animator : MonoBehaviour
    {
        public string state = "Idle";
        public readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        public readonly Dictionary<string, (float seconds, string next)> exits = new Dictionary<string, (float, string)>();
        float inState;

        public int parameterCount => triggers.Count;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
        public void SetTrigger(string name) { if (triggers.TryGetValue(name, out string s)) Enter(s); }
        public void ResetTrigger(string name) { }

        void Enter(string s) { state = s; inState = 0; }

        internal void Tick(float dt)
        {
            inState += dt;
            if (exits.TryGetValue(state, out var exit) && inState >= exit.seconds) Enter(exit.next);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }

        // A copied object's event calls the copies of the objects it called.
        internal UnityEvent Copy(Dictionary<object, object> map)
        {
            var e = new UnityEvent();
            foreach (UnityAction call in calls)
                e.calls.Add(call.Target != null && map.TryGetValue(call.Target, out object t)
                    ? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), t, call.Method) : call);
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic { public string text = string.Empty; }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        // Taps are typed in as calls, so the pointer is never over a control.
        public bool IsPointerOverGameObject() => false;
    }
}
