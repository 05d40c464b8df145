// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Selectable, Button, Toggle, Slider, InputField,
// Dropdown) and the UI parts of UnityEngine (CanvasGroup, RectTransformUtility): plain replacement so the
// game's code runs without Unity. Nothing is drawn; the components keep their values and fire their events.
//
// Prefab keys (a component's JSON keys set these fields):
//   Graphic/Image/Text: "color" [r,g,b,a]; Image: "sprite" ("@..." asset), "type" (Simple|Sliced|Tiled|Filled),
//     "m_FillAmount"; Text: "text".
//   Selectable (Button, Toggle, Slider): "interactable". Button: "onClick" ("Type.Method" persistent call).
//   Toggle: "m_IsOn". Slider: "m_MinValue", "m_MaxValue", "m_Value". InputField: "m_Text".
//   Dropdown: "options" ([{"text": "..."}]), "captionText" ("#Label"), "m_Value".
//   CanvasGroup: "alpha", "interactable", "blocksRaycasts".
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Fades and blocks a UI subtree as a whole.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in the rectangle's local space. The stand-in has no projection: screen and world
        /// units are the same, so the camera is not used.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of everything visible in the UI: a color.</summary>
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;

        /// <summary>Filled part, 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Unity sizes the rect to the sprite's pixels. The art is blank placeholders without a size here,
        /// so the rect keeps its size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    /// <summary>Base of the controls: interactable state and selection in the event system.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable = true;

        /// <summary>Interactable, and no CanvasGroup on this object or above it turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
            }
            return true;
        }

        /// <summary>Makes this object the event system's selected object.</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>A left press on an interactable control selects it.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsActive() && IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (!IsActive() || !IsInteractable())
                return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        /// <summary>On or off; a change invokes onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A left click on an active, interactable toggle flips it.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        /// <summary>Kept within minValue..maxValue; a change invokes onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (clamped == m_Value)
                return;
            m_Value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        /// <summary>The Text that shows the entered text, kept in step with it.</summary>
        public Text textComponent;

        /// <summary>The entered text (never null); a change invokes onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string input = value ?? "";
                if (m_Text == input)
                    return;
                m_Text = input;
                if (textComponent != null) textComponent.text = input;
                onValueChanged.Invoke(input);
            }
        }
    }

    public class Dropdown : Selectable
    {
        /// <summary>One entry of the list.</summary>
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>Shows the chosen option's text.</summary>
        public Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;

        void Start()
        {
            if (options.Count > 0)
                RefreshShownValue();
        }

        /// <summary>Index of the chosen option; a change shows it in captionText and invokes onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                int index = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (index == m_Value)
                    return;
                m_Value = index;
                RefreshShownValue();
                onValueChanged.Invoke(index);
            }
        }

        /// <summary>Writes the chosen option's text into captionText.</summary>
        public void RefreshShownValue()
        {
            if (captionText != null)
                captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
    }
}
