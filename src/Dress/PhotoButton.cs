using System;
using UnityEngine;

namespace JaltaRen.Dress
{
/// <summary>
/// Photo button: a touch down plays the shutter sound and raises FireAction. Nothing happens while
/// no action is set.
/// </summary>
public class PhotoButton : MonoBehaviour, CalterelTouch.ITouchAreaObserver
{
    private CalterelTouch.TouchArea m_TouchArea;
    private Transform m_Transform;
    
    public System.Action FireAction { get; set; }

    public CalterelTouch.TouchArea TouchArea
    {
        get
        {
            if (!m_TouchArea)
            {
                m_TouchArea = GetComponent<CalterelTouch.TouchArea>();
            }
            return m_TouchArea;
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

    public void OnTouchCancelled(CalterelTouch.TouchArea touchArea, CalterelTouch.Touch touch) {}

    public void OnTouchDown(CalterelTouch.TouchArea touchArea, CalterelTouch.Touch touch)
    {
        if (FireAction != null)
        {
            Dress.DressSoundController.Instance.TakePhoto();
            FireAction();
        }
    }

    public void OnTouchEnter(CalterelTouch.TouchArea touchArea, CalterelTouch.Touch touch) {}

    public void OnTouchExit(CalterelTouch.TouchArea touchArea, CalterelTouch.Touch touch) {}
    
    public void OnTouchUp(CalterelTouch.TouchArea touchArea, CalterelTouch.Touch touch) { }
}

}
