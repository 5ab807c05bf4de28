/*
 * A full-screen flash. Reveal shows it at full opacity, and Fade eases its alpha from 1 to 0 over
 * FadeDuration, after which it hides itself. Update only runs while the component is enabled. So
 * the fade runs only between Fade and its end.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
public class PhotoFlash : MonoBehaviour
{
    [Range(0, 3)] [SerializeField] public float FadeDuration;
    
    private Renderer m_Renderer;
    private Transform m_Transform;

    public float Alpha
    {
        get      
        {
            return Material.color.a;
        }
        set
        {
            Color color = Material.color;
            color.a = value;
            Material.color = color;
        }
    }
    
    public Material Material
    {
        get
        {
            // Reading Renderer.material gives this renderer its own material instance, so alpha
            // changes affect only this flash.
            return Renderer.material;
        }
    }
    
    public Renderer Renderer
    {
        get
        {
            if (!m_Renderer)
            {
                m_Renderer = GetComponent<Renderer>();
            }
            return m_Renderer;
        }
    }

    public Transform Transform
    {
        get
        {
            if (!m_Transform)
            {
                m_Transform = GetComponent<Transform>();
            }
            return m_Transform;
        }
    }

    public void Init()
    {
        enabled = false;
        gameObject.SetActive(false);
    }

    public void Reveal()
    {
        Alpha = 1f;
        // Keeps Update off so alpha stays at 1 until Fade is called.
        enabled = false;
        gameObject.SetActive(true);
    }

    public void Fade()
    {
        FadeStartTime = Time.time;
        enabled = true;
    }

    private float FadeStartTime { get; set; }

    private void Update()
    {
        UpdateFade();
    }

    private void UpdateFade()
    {
        // With FadeDuration 0.5 and 0.25 seconds elapsed, t is 0.5, halfway along the eased curve.
        float t = Mathf.Clamp01((Time.time - FadeStartTime) / FadeDuration);
        Alpha = SagoEasing.Sine.EaseInOut(1f, 0f, t);
        // Once t clamps to 1, Init disables the component and hides the object, which ends the
        // fade.
        if (t == 1f)
        {
            Init();
        }
    }
}

}
