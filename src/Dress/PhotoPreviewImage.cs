/*
 * Swaps the main texture on the renderer's material and destroys the previous texture first, so
 * each new photo frees the one before it.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
public class PhotoPreviewImage : MonoBehaviour {

    private Renderer m_Renderer;
    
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

    public void SetTexture(Texture texture)
    {
        Destroy(Renderer.material.mainTexture);
        Renderer.material.mainTexture = texture;
    }
}

}
