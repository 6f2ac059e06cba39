// Stand-in for UnityEngine Renderer, SpriteRenderer, SpriteMask and LineRenderer: they keep what they are given; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        /// <summary>World size of the drawn sprite; the blank sprites that stand for the art are one unit square.</summary>
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_positions = new Vector3[0];

        /// <summary>Growing keeps the points there are and adds points at the origin.</summary>
        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_positions[index];
        }
    }
}
