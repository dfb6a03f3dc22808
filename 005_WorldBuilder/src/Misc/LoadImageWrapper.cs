using UnityEngine;

namespace WorldBuilder.Misc {
    public static class LoadImageWrapper {
        // Wrapper function returning a Texture2D created from the specifed bytes array.
        public static Texture2D LoadImage(byte[] bytes) {
            // The 2x2 size is provisional; LoadImage resizes the texture to the decoded image.
            var texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            return texture;
        }
    }
}
