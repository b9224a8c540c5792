// Stand-in for Unity's UnityEngine.Camera (the engine is not here; see README).
namespace UnityEngine
{
    // Renders nothing. Projects as an orthographic camera looking down +z from transform.position
    // (rotation is ignored), over the whole Screen.
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                (position.x - eye.x) / (2f * halfWidth) + 0.5f,
                (position.y - eye.y) / (2f * halfHeight) + 0.5f,
                position.z - eye.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
