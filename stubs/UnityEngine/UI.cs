// Stand-in for the Unity engine: the UI, event, pointer and scene namespaces, written from the
// game's calls. A Text rebuilds its mesh, one quad a character, when its text changes or
// SetVerticesDirty is called, and hands it to the BaseMeshEffect components on its object.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    public struct UIVertex
    {
        public Vector3 position;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public void AddUIVertexQuad(UIVertex[] quad)
        {
            int start = vertices.Count;
            vertices.AddRange(quad);
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        /// <summary>
        /// The mesh as a triangle list, six vertices a quad.
        /// </summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in indices)
            {
                stream.Add(vertices[index]);
            }
        }

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            foreach (UIVertex vertex in stream)
            {
                indices.Add(vertices.Count);
                vertices.Add(vertex);
            }
        }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        /// <summary>
        /// Empty here. Unity's Graphic queues a rebuild for the next canvas update, while in this
        /// stub only Text overrides it, and it rebuilds at once.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }

        protected virtual void OnEnable()
        {
            SetVerticesDirty();
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected BaseMeshEffect()
        {
        }

        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// Glyphs are fontSize / 2 wide and fontSize high; a newline keeps an empty quad of its own.
    /// </summary>
    public class Text : Graphic
    {
        [SerializeField] private string textValue = "";
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        /// <summary>
        /// The rebuilt mesh as a triangle list, six vertices a character.
        /// </summary>
        public List<UIVertex> mesh { get; private set; } = new List<UIVertex>();

        public string text
        {
            get { return textValue; }
            set
            {
                // Here every assignment rebuilds the mesh, even with the same text. Unity's Text
                // rebuilds only when the text actually changes.
                textValue = value ?? "";
                SetVerticesDirty();
            }
        }

        public override void SetVerticesDirty()
        {
            VertexHelper vh = new VertexHelper();
            float advance = fontSize / 2f;
            float factor = (int)alignment % 3 / 2f;
            string[] lines = textValue.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                float left = -lines[i].Length * advance * factor;
                int glyphs = lines[i].Length + (i < lines.Length - 1 ? 1 : 0);
                for (int j = 0; j < glyphs; j++)
                {
                    float x = left + j * advance;
                    float width = j < lines[i].Length ? advance : 0;
                    float y = -i * fontSize;
                    vh.AddUIVertexQuad(new[]
                    {
                        new UIVertex { position = new Vector3(x, y - fontSize, 0) },
                        new UIVertex { position = new Vector3(x, y, 0) },
                        new UIVertex { position = new Vector3(x + width, y, 0) },
                        new UIVertex { position = new Vector3(x + width, y - fontSize, 0) },
                    });
                }
            }

            foreach (Component component in gameObject.components)
            {
                if (component is BaseMeshEffect effect)
                {
                    effect.ModifyMesh(vh);
                }
            }

            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            mesh = stream;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Slider : UIBehaviour
    {
        [SerializeField] private float current;

        public float value
        {
            get { return current; }
            // Setting the value raises no event here, while Unity's Slider invokes onValueChanged
            // when the value changes.
            set { current = Mathf.Clamp01(value); }
        }
    }

    public class Button : UIBehaviour
    {
        public bool interactable = true;
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }
}
