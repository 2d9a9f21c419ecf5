using UnityEngine;
using Lorlara.Title;
using static Lorlara.Host.Kit;

namespace Lorlara.Host
{
    /// <summary>
    /// Scene 0: the title with its loading canvas, which the title keeps through the load of the game.
    /// </summary>
    public static class TitleScene
    {
        public static void Build()
        {
            BeginScene();
            GameObject cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();

            GameObject canvas = Ui("TitleCanvas", null);
            canvas.AddComponent<Canvas>();
            Txt("Title", canvas.transform, "LORLARA");
            Txt("Subtitle", canvas.transform, "The Sheep Shop");

            // Tagged so the game scene can find it, show it for a second and hide it.
            GameObject loading = Watch(Ui("LoadingCanvas", null));
            loading.tag = "MenuCanvas";
            loading.AddComponent<Canvas>();
            Txt("LoadingText", loading.transform, "Loading...");

            TitleScreen title = Obj("TitleScreen").AddComponent<TitleScreen>();
            Set(title, "loadingCanvas", loading);
        }
    }
}
