/*
 * Shows the latest photo at the world origin. A touch slides it back, with back easing, to the
 * position it had when Init last ran. Then it raises PreviewPhotoFinished and hides. Init must run
 * before Reveal, because Init records the wipe target from the current position.
 */
using System;
using UnityEngine;

namespace JaltaRen.Dress
{

public class PhotoPreview : MonoBehaviour, SagoTouch.ITouchAreaObserver
{
    public Action<PhotoPreview> PreviewPhotoFinished;
    
    [Range(0, 2)] [SerializeField] public float WipeDuration;

    private PhotoPreviewImage m_Image;
    private SagoTouch.TouchArea m_TouchArea;
    private Transform m_Transform;

    public Transform Transform
    {
        get
        {
            m_Transform = m_Transform ?? GetComponent<Transform>();
            return m_Transform;
        }
    }
    
    public void Init()
    {
        IsWipeEnabled = false;
        gameObject.SetActive(false);
        // Records the current position as the wipe target, before Reveal moves the preview to the
        // origin.
        WipePosition = Position;
    }
    
    public void Reveal(Texture texture)
    {
        // Moves x and y to the origin and keeps z; the texture is swapped after the object is
        // activated.
        Position = RevealPosition;
        gameObject.SetActive(true);
        Image.SetTexture(texture);
    }

    public void OnTouchCancelled(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch){}

    public void OnTouchDown(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch)
    {
        // Touches during a wipe in progress are ignored, so the wipe cannot restart.
        if (!IsWipeEnabled)
        {
            Dress.DressSoundController.Instance.PhotoOut();
            IsWipeEnabled = true;
            WipeStartTime = Time.time;
        }
    }

    public void OnTouchEnter(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) { }
    
    public void OnTouchExit(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) { }
    
    public void OnTouchUp(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) { }

    private PhotoPreviewImage Image
    {
        get
        {
            m_Image = m_Image ?? GetComponentInChildren<PhotoPreviewImage>();
            return m_Image;
        }
    }
    
    private bool IsWipeEnabled { get; set; }
    
    private Vector2 Position
    {
        get
        {
            return Transform.position;
        }
        set
        {
            // Only x and y change; z is taken from the current position.
            Transform.position = (Vector3) value + Transform.position.z * Vector3.forward;
        }
    }

    private Vector2 WipePosition { get; set; }
    
    private Vector2 RevealPosition
    {
        get { return Vector2.zero; }
    }

    private SagoTouch.TouchArea TouchArea
    {
        get
        {
            m_TouchArea = m_TouchArea ?? GetComponent<SagoTouch.TouchArea>();
            return m_TouchArea;
        }
    }
    
    private float WipeStartTime { get; set; }

    private void Update()
    {
        UpdateWipe();
    }
    
    private void UpdateWipe()
    {
        if (IsWipeEnabled)
        {
            // With WipeDuration 0.5 and 0.25 seconds elapsed, t is 0.5.
            float t = Mathf.Clamp01((Time.time - WipeStartTime) / WipeDuration);
            Position = SagoEasing.Back.EaseInOut(RevealPosition, WipePosition, t);

            if (t == 1f)
            {
                // The event is raised before Init hides the object and turns the wipe off.
                if (PreviewPhotoFinished != null) PreviewPhotoFinished(this);
                Init();
            }
        }
    }
}

}
