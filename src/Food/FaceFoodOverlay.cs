/*
 * Answers where a point lies relative to the baby's face and spreads a splat over face sockets.
 * IsOnFace measures from Face.Position against the inherited Radius, and IsAtMouth measures from
 * the mouth part against a fixed radius. Splat searches the sockets under the inherited Sockets
 * object and asks FoodSplatsController.Instance to make each splat.
 */
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Food {
    // Follows the baby's face with the sockets that food splats stick to.
    public class FaceFoodOverlay : FaceOverlay {
        private const float MouthRadius = 0.2f;
        /// <summary>
        /// Sockets within 0.3 world units of the main socket also get a splat.
        /// </summary>
        private const float SplatSpread = 0.3f;

        private Transform m_Transform;

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }

        public bool IsOnFace(Vector2 point) {
            return Vector2.Distance(point, Face.Position) < Radius;
        }

        public bool IsAtMouth(Vector2 point) {
            return Vector2.Distance(point, Face.GetPart(FacePartKey.Mouth).transform.position) < MouthRadius;
        }

        // The main splat goes on the socket nearest the blob, smaller ones on the sockets around it.
        public void Splat(FoodBlob blob) {
            FacePartSocket[] sockets = Sockets.GetComponentsInChildren<FacePartSocket>();
            FacePartSocket main = null;
            foreach (FacePartSocket socket in sockets) {
                // On the first pass !main is true, so the first socket starts the search; a later
                // socket at an equal distance does not replace it.
                if (!main || Distance(socket, blob.Transform) < Distance(main, blob.Transform)) main = socket;
            }
            foreach (FacePartSocket socket in sockets) {
                // The last argument tells the controller which splat is the main one.
                if (socket == main || Distance(socket, main.Transform) < SplatSpread) FoodSplatsController.Instance.CreateFoodSplats(socket, blob, socket == main);
            }
        }

        /// <summary>
        /// The Vector3 positions convert to Vector2 here, so z is ignored.
        /// </summary>
        private static float Distance(FacePartSocket socket, Transform other) {
            return Vector2.Distance(socket.Transform.position, other.position);
        }
    }
}
