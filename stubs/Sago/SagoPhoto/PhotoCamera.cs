// Stand-in for SagoPhoto's PhotoCamera and CameraRoll: blank photos of the asked size; saving prints a line.
using System;
using UnityEngine;

namespace SagoPhoto {
	public class PhotoCamera : MonoBehaviour {
		public void TakePhoto(int width, int height, object options, Action<Texture2D> onComplete) {
			var photo = new Texture2D(width, height);
			if (onComplete != null) onComplete(photo);
		}
	}

	public static class CameraRoll {
		public static void Save(Texture2D photo) {
			Host.Print("camera roll: saved " + photo.width + "x" + photo.height);
		}
	}
}
