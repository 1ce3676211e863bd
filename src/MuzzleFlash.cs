/*
 * Shows a short flash by setting the tint alpha to 0.5 and fading it each frame. A child light is
 * scaled along with it, and both are hidden once the flash fades out; m_ForceShow keeps it visible
 * for good instead.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour
{
    private Light m_Light;
    [SerializeField]
    private float m_LightIntensity;
    private Renderer m_Renderer;
    private Material m_Material;

    [SerializeField]
    private float m_FadeSpeed = 0.075f;
    [SerializeField]
    private bool m_ForceShow;

    void Awake()
    {
        m_Light = GetComponentInChildren<Light>();
        if (m_Light != null)
        {
            m_LightIntensity = m_Light.intensity;
            m_Light.intensity = 0;
        }

        m_Renderer = GetComponent<Renderer>();
        if (m_Renderer != null)
        {
            // Renderer.material returns a per-renderer instance, so tint changes do not reach
            // other renderers that share the asset.
            m_Material = m_Renderer.material;
            if (m_Material != null)
            {
                m_Color = m_Material.GetColor("_TintColor");
                m_Color.a = 0f;
            }
        }
        // Alpha is 0 at this point, so this first Update turns the renderer and light off at once,
        // unless m_ForceShow is set.
        Update();
    }

    void Start()
    {
        if (m_ForceShow)
        {
            m_Color.a = 0.5f;
            m_Material.SetColor("_TintColor", m_Color);
            if (m_Light != null)
            {
                m_Light.intensity = m_LightIntensity;
            }
        }
    }

    public void Show()
    {
        m_Color.a = 0.5f;
        transform.Rotate(0f, 0f, Random.Range(0, 360));
        m_Renderer.enabled = true;

        if (m_Light != null)
        {
            m_Light.enabled = true;
            m_Light.intensity = m_LightIntensity;
        }

    }

    void Update()
    {
        if (m_ForceShow)
        {
            return;
        }

        if (m_Color.a > 0f)
        {
            // The step is scaled to 60 fps. With fade speed 0.075, alpha 0.5 drops below 0.01
            // after seven 60 fps frames, about 0.12 s.
            m_Color.a -= (m_FadeSpeed * (Time.deltaTime * 60));

            if (m_Light != null)
            {
                // Doubling alpha gives full intensity at the starting alpha of 0.5.
                m_Light.intensity = m_LightIntensity * (m_Color.a * 2);
            }

            m_Material.SetColor("_TintColor", m_Color);
        }

        if (m_Renderer.enabled && m_Color.a < 0.01f)
        {
            m_Renderer.enabled = false;
            if (m_Light != null)
            {
                m_Light.enabled = false;
            }
        }
    }

    private Color m_Color = new Color(1f, 1f, 1f, 0f);
}
