// A plain stand-in of the Unity engine that runs these scripts outside Unity: scenes and UI text.

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
        public Color color;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        internal int handle;

        public string name { get; internal set; }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
    }

    public static class SceneManager {
        public static Scene GetActiveScene() { return Engine.active; }

        public static Scene GetSceneByName(string name) { return Engine.active.name == name ? Engine.active : new Scene(); }

        public static void LoadScene(int sceneBuildIndex) { Engine.pending = sceneBuildIndex; }
    }
}
