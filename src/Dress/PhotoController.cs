/*
 * Turns a button press into a photo. The press only arms the controller. On the next LateUpdate it
 * reveals the flash and notifies OnPhotoPress. Nine frames later it asks both cameras for a
 * capture: the roll photo is saved to the camera roll, and the preview photo is shown while the
 * flash fades. OnPhotoFinish is raised right after both requests are made.
 */
using System;
using System.Collections;
using UnityEngine;
using SagoPhoto;

namespace JaltaRen.Dress
{

public class PhotoController : MonoBehaviour
{
    public Action<PhotoController> OnPhotoPress;
    public Action<PhotoController> OnPhotoFinish;

    [Range(0, 4096)][SerializeField] public int PhotoWidth;
    [Range(0, 4096)][SerializeField] public int PhotoHeight;

    [SerializeField] public PhotoCamera PreviewPhotoCamera;
    [SerializeField] public PhotoCamera RollPhotoCamera;

    private PhotoButton m_Button;
    private PhotoPreview m_Preview;
    private PhotoFlash m_Flash;

    public void SetButtonEnabled(bool value)
    {
        // The button is looked up including inactive children, so this works even while it is
        // hidden.
        Button.TouchArea.enabled = value;
    }
    
    private PhotoButton Button
    {
        get
        {
            if (!m_Button)
            {
                m_Button = GetComponentInChildren<PhotoButton>(true);
            }
            return m_Button;
        }
    }
    
    private bool IsArmed { get; set; }
    
    private PhotoPreview Preview
    {
        get
        {
            if (!m_Preview)
            {
                m_Preview = GetComponentInChildren<PhotoPreview>();
            }
            return m_Preview;
        }
    }

    private PhotoFlash Flash
    {
        get
        {
            if (!m_Flash)
            {
                m_Flash = GetComponentInChildren<PhotoFlash>();
            }
            return m_Flash;
        }
    }
    
    private void Start()
    {
        Preview.Init();
        Flash.Init();
        Button.FireAction = new System.Action(OnPhotoButtonFire);
    }

    private void LateUpdate()
    {
        // The flag is cleared before shooting, so several presses in one frame give one photo.
        if (IsArmed)
        {
            IsArmed = false;
            TakePhoto();
        }
    }

    private void OnPhotoButtonFire()
    {
        // Only arms; the capture happens in LateUpdate, after the frame's updates.
        IsArmed = true;
    }
    
    private void TakePhoto()
    {
        Flash.Reveal();
        if (OnPhotoPress != null)
        	OnPhotoPress(this);
        StartCoroutine(DelayPhoto());
    }
    
    private void OnPreviewPhotoComplete(Texture2D photo)
    {
        Preview.Reveal(photo);
        Flash.Fade();
    }
    
    private void OnRollPhotoComplete(Texture2D photo)
    {
        CameraRoll.Save(photo);
    }
    
    private int PreviewPhotoSize { get { return Screen.height; } }

    private IEnumerator DelayPhoto()
    {
      // The loop yields once per count, so capture begins on the ninth frame after TakePhoto.
      int waitForFrames = 9;
      while (waitForFrames > 0)
      {
        waitForFrames--;
        yield return null;
      }
      
        // Both captures use the same PhotoWidth and PhotoHeight; each result comes back through
        // its own callback.
        RollPhotoCamera.TakePhoto(PhotoWidth, PhotoHeight, null, OnRollPhotoComplete);
        PreviewPhotoCamera.TakePhoto(PhotoWidth, PhotoHeight, null, OnPreviewPhotoComplete);
        // Called directly after the requests, not from their completion callbacks.
        if (OnPhotoFinish != null)
        	OnPhotoFinish(this);
    }
}

}
