// Stand-in for the Unity engine's UI, events, event system and scene manager (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement), called members only.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Persistent listeners are the ones a scene wires; Instantiate points them at the clones.
    /// </summary>
    public class UnityEvent
    {
        public List<UnityAction> m_persistent = new List<UnityAction>();
        [NonSerialized] List<UnityAction> m_runtime = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) { m_persistent.Add(call); }
        public void AddListener(UnityAction call) { m_runtime.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_persistent.ToArray()) call();
            foreach (UnityAction call in m_runtime.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Shadow : Behaviour
    {
        public Color effectColor = Color.black;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData data); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData data); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData data); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>Set by the host while the pointer is pressed on a UI object.</summary>
        public static bool PointerOverUI;

        void OnEnable() { current = this; }

        public bool IsPointerOverGameObject() { return PointerOverUI; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { Player.LoadScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = Player.ActiveScene }; }
    }
}
