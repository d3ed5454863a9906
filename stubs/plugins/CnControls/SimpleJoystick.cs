// Stand-in for the CnControls touch-joystick plug-in: SimpleJoystick turns a finger's drag into the
// "Horizontal" and "Vertical" axes that CnInputManager.GetAxis reads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls {
    public static class CnInputManager {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        internal static void SetAxis(string axisName, float value) {
            axes[axisName] = value;
        }
    }

    /// <summary>
    /// While a finger is down, temp holds its pointer data and changeAngle is true; a drag sets
    /// both axes from the finger's offset to the joystick over MovementRange, clamped to [-1, 1].
    /// </summary>
    public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {
        public float MovementRange = 100f;
        public PointerEventData temp;
        public bool changeAngle;

        public void OnPointerDown(PointerEventData eventData) {
            temp = eventData;
            changeAngle = true;
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData) {
            CnInputManager.SetAxis("Horizontal", Math.Clamp((eventData.position.x - transform.position.x) / MovementRange, -1f, 1f));
            CnInputManager.SetAxis("Vertical", Math.Clamp((eventData.position.y - transform.position.y) / MovementRange, -1f, 1f));
        }

        public void OnPointerUp(PointerEventData eventData) {
            CnInputManager.SetAxis("Horizontal", 0f);
            CnInputManager.SetAxis("Vertical", 0f);
            temp = null;
            changeAngle = false;
        }
    }
}
