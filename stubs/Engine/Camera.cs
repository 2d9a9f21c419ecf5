// Stand-in for UnityEngine's Camera: screen and world points are the same (1:1); Camera.main is the scene's
// camera tagged MainCamera, else any camera, else one made on demand.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject go in EngineHost.AllObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam == null || !cam.enabled || !go.activeInHierarchy)
                        continue;
                    if (go.tag == "MainCamera")
                        return cam;
                    if (any == null)
                        any = cam;
                }
                if (any != null)
                    return any;
                GameObject made = new GameObject("Main Camera");
                made.tag = "MainCamera";
                return made.AddComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
