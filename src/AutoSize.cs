/*
 * Pulses a sprite: every m_speed seconds it steps the scale by m_addedIncrement from m_minSize up
 * to m_maxSize. It can shrink back down (m_autoResize) and repeat (m_loop), and it rotates the
 * sprite and fades its colour in from transparent. Without looping, m_autoDestroy removes the
 * object at the end of the grow, or at the end of the shrink when resizing.
 */
using UnityEngine;


public class AutoSize : MonoBehaviour
{
    public float m_speed = 0.1f;
    public bool m_autoResize = false;
    public float m_minSize = 0.5f;
    public float m_maxSize = 1.5f;
    public float m_addedIncrement = 0.05f;
    public bool m_autoRotation = true;
    public bool m_autoDestroy = true;
    public bool m_loop;
    public bool m_RandomColor = true;

    private Color changeColor = new Color();
    private float m_currentSize;
    private SpriteRenderer render;
    private float lastTime;
    private bool isChanged;

    //METHODS:
    void Start()
    {
        m_currentSize = m_minSize;
        render = GetComponent<SpriteRenderer>();
        if (!m_RandomColor)
            changeColor = render.color;
        else
            changeColor = new Color(Random.value, Random.value, Random.value);
        changeColor.a = 0;
    }

    private void Update()
    {
        if (m_loop) m_autoDestroy = false;
        if (Time.time > lastTime + m_speed)
        {
            if (m_loop)
                if (m_currentSize == m_minSize)
                    isChanged = false;
            if (m_autoResize && m_currentSize != m_minSize && isChanged)
                m_currentSize = Mathf.Max(m_currentSize - m_addedIncrement, m_minSize);
            else if (!isChanged)
            {
                // Mathf.Min clamps to exactly m_maxSize, so the equality test that flips isChanged
                // holds. With 0.5 to 1.5 in steps of 0.05, that takes about 20 ticks, or 2 seconds
                // at the default m_speed.
                m_currentSize = Mathf.Min(m_currentSize + m_addedIncrement, m_maxSize);
                isChanged = m_currentSize == m_maxSize ? true : false;
            }

            if (m_currentSize == m_maxSize && m_autoDestroy && !m_autoResize ||
                (m_autoDestroy && m_autoResize && isChanged && m_currentSize == m_minSize))
                if (!m_loop)
                    Destroy(gameObject);

            transform.localScale = new Vector3(m_currentSize, m_currentSize);
            if (m_autoRotation) transform.Rotate(Vector3.forward * 90 * Time.deltaTime);

            // Alpha starts at 0 and rises 0.005 per tick, so full opacity needs 200 ticks, 20
            // seconds at m_speed 0.1.
            changeColor.a += 0.005f;
            if (render.color != changeColor)
                render.color = changeColor;

            lastTime = Time.time;
        }

    }
}
