/*
 * Acts as the photo button's touch observer. On touch down it plays the photo sound and invokes
 * FireAction. All other touch events do nothing. The TouchArea and Transform are fetched lazily
 * and fetched again if destroyed.
 */
using System;
using UnityEngine;

namespace JaltaRen.Dress
{
public class PhotoButton : MonoBehaviour, SagoTouch.ITouchAreaObserver
{
    private SagoTouch.TouchArea m_TouchArea;
    private Transform m_Transform;
    
    public System.Action FireAction { get; set; }

    public SagoTouch.TouchArea TouchArea
    {
        get
        {
            // The Unity bool check also catches a destroyed component, not only null.
            if (!m_TouchArea)
            {
                m_TouchArea = GetComponent<SagoTouch.TouchArea>();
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

    public void OnTouchCancelled(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) {}

    public void OnTouchDown(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch)
    {
        // With no FireAction assigned, the sound is skipped too, not only the action.
        if (FireAction != null)
        {
            Dress.DressSoundController.Instance.TakePhoto();
            FireAction();
        }
    }

    public void OnTouchEnter(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) {}

    public void OnTouchExit(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) {}
    
    public void OnTouchUp(SagoTouch.TouchArea touchArea, SagoTouch.Touch touch) { }
}

}
