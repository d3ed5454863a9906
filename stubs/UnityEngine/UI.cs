// Stand-in for Unity's UI, event-system, events, scene-management and social-platform APIs and
// for TextMesh Pro: the members the scripts call, keeping their state for the console player.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// The listeners that the scene gives stand for those set in the inspector, so they can be
    /// read back as persistent ones.
    /// </summary>
    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        /// <summary>
        /// Counts listeners added through AddListener as well; Unity's counts only listeners
        /// serialized in the inspector, so runtime ones leave it unchanged there.
        /// </summary>
        public int GetPersistentEventCount() {
            return listeners.Count;
        }

        public Object GetPersistentTarget(int index) {
            return listeners[index].Target as Object;
        }

        public string GetPersistentMethodName(int index) {
            return listeners[index].Method.Name;
        }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }

    public class UnityEvent<T0> {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> call in listeners.ToArray()) {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IEndDragHandler {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// A plain field that keeps any value, such as 1.5 or -0.2; Unity's Image.fillAmount clamps
        /// what it is given to 0..1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Button : Behaviour {
        public class ButtonClickedEvent : UnityEvent {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour {
        public class ScrollRectEvent : UnityEvent<Vector2> {
        }

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        float position;

        /// <summary>A change raises onValueChanged, as a drag or a scripted move does.</summary>
        public float horizontalNormalizedPosition {
            get { return position; }
            set {
                if (position != value) {
                    position = value;
                    onValueChanged.Invoke(new Vector2(value, 0f));
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public enum LoadSceneMode {
        Single,
        Additive
    }

    public static class SceneManager {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Loaded(Scene scene, LoadSceneMode mode) {
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void Clear() {
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.SocialPlatforms {
    /// <summary>The signed-in player of a platform's game services.</summary>
    public interface ILocalUser {
        bool authenticated { get; }
    }
}

namespace TMPro {
    public enum TextAlignmentOptions {
        Center = 514
    }

    public class TMP_Text : UnityEngine.Behaviour {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text {
    }

    public class TextMeshPro : TMP_Text {
    }
}
