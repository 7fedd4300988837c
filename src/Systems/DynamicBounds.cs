/*
 * At start, builds four box colliders on the edges of an orthographic camera's view. They sit
 * under a new object parented to the camera, so they follow it. Each edge is placed at the camera
 * position plus half the view height or width, then shifted by its own offset. The isTrigger and
 * thickness settings apply to all four walls.
 */
using UnityEngine;

namespace Systems
{

    public class DynamicBounds : MonoBehaviour
    {
        public Camera cam;
        public bool isTrigger;
        public float thickness = 1f;
        public float offsetLeft;
        public float offsetRight;
        public float offsetTop;
        public float offsetBottom;

        public void Start()
        {
            // Without a camera, nothing is created.
            if (cam == null)
            {
                Debug.LogError("Main Camera is not assigned!");
                return;
            }

            // Create a new GameObject to hold the colliders
            var colliderParent = new GameObject("BoundaryColliders");
            colliderParent.transform.parent = cam.transform;

            // Create boundaries
            CreateColliders(colliderParent);
        }

        private void CreateColliders(GameObject parent)
        {
            // Calculate camera boundaries in world space
            var height = 2f * cam.orthographicSize;
            // For example, orthographicSize 5 and aspect 16/9 give height 10 and width about 17.8,
            // so the top edge is 5 units above the camera.
            var width = height * cam.aspect;

            var camPos = (Vector2)cam.transform.position;
            var topBoundary = camPos + new Vector2(0, height / 2);
            topBoundary.y += offsetTop;
            var bottomBoundary = camPos - new Vector2(0, height / 2);
            bottomBoundary.y += offsetBottom;
            var leftBoundary = camPos - new Vector2(width / 2, 0);
            // Offsets are added, so a negative offsetLeft pushes the left wall further out.
            leftBoundary.x += offsetLeft;
            var rightBoundary = camPos + new Vector2(width / 2, 0);
            rightBoundary.x += offsetRight;

            // Create top, bottom, left, and right boundaries
            CreateCollider("TopBoundary", topBoundary, new Vector2(width, thickness), parent);
            CreateCollider("BottomBoundary", bottomBoundary, new Vector2(width, thickness), parent);
            // Side walls span the full height and top and bottom walls the full width; each
            // collider is centred on its edge, so the thickness lies half inside and half outside.
            CreateCollider("LeftBoundary", leftBoundary, new Vector2(thickness, height), parent);
            CreateCollider("RightBoundary", rightBoundary, new Vector2(thickness, height), parent);
        }

        private void CreateCollider(string name, Vector2 position, Vector2 size, GameObject parent)
        {
            // Position is assigned before parent, and assigning parent keeps the world position.
            var boundary = new GameObject(name)
            {
                transform =
                {
                    position = position,
                    parent = parent.transform
                }
            };
            var collider = boundary.AddComponent<BoxCollider2D>();
            collider.size = size;
            collider.isTrigger = isTrigger;
        }
    }
}
