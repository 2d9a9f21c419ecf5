/*
 * Keeps the loading canvas, if one is assigned, across scene loads, then loads the scene at build
 * index 1 after half a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Lorlara.Rewards;

namespace Lorlara.Title
{
    public class TitleScreen : MonoBehaviour
    {
        [SerializeField]
        private GameObject loadingCanvas;

        private void Start()
        {
            if (loadingCanvas)
            {
                DontDestroyOnLoad(loadingCanvas);
            }

            Invoke("LoadLevel", .5f);
        }

        void LoadLevel()
        {
            SceneManager.LoadScene(1);

        }
    }
}
