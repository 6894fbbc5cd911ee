// Stand-in for Unity's Resources.Load: a TextAsset is read from Resources/<path>.txt beside the
// program; a Sprite is missing art and comes back as a blank placeholder carrying its name.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (typeof(Sprite) == systemTypeInstance)
            {
                Sprite blank = new Sprite();
                blank.name = Path.GetFileName(path);
                return blank;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(TextAsset) != systemTypeInstance || !File.Exists(file)) return null;
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }
    }
}
